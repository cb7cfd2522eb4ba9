// Stand-in of the Silverlight runtime: Application.LoadComponent's XAML reader. It reads the .xaml
// embedded in the component's assembly and builds the tree by reflection: elements, attributes as
// properties or event handlers, property elements, content properties and x:Name. An attribute
// for which the stand-in has no member (layout) is skipped. Not Silverlight's code.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] PresentationNamespaces =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Shapes", "System.Windows.Media",
            "System.Windows.Media.Animation", "System.Windows.Media.Imaging", "System.Windows.Media.Effects"
        };
        private static readonly Dictionary<string, XDocument> _documents = new Dictionary<string, XDocument>();
        private static readonly object NoValue = new object();

        /// <summary>
        /// Loads "/Assembly;component/Path.xaml" into the component, the XAML's root element.
        /// </summary>
        public static void Load(object component, Uri resourceLocator)
        {
            string uri = resourceLocator.OriginalString;
            XDocument doc;
            lock (_documents)
            {
                if (!_documents.TryGetValue(uri, out doc))
                {
                    string path = uri.Substring(uri.IndexOf(";component/", StringComparison.Ordinal) + ";component/".Length);
                    using (Stream stream = component.GetType().Assembly.GetManifestResourceStream(path))
                    {
                        if (stream == null)
                        {
                            throw new IOException("No XAML resource " + uri);
                        }
                        doc = XDocument.Load(stream);
                    }
                    _documents[uri] = doc;
                }
            }
            Dictionary<string, object> names = new Dictionary<string, object>();
            FrameworkElement root = component as FrameworkElement;
            if (root != null)
            {
                root.NameScope = names;
            }
            Fill(component, doc.Root, component, names);
        }

        private static object Create(XElement element, object component, Dictionary<string, object> names)
        {
            Type type = ResolveType(element.Name);
            if (type == null)
            {
                throw new InvalidOperationException("Unknown XAML element " + element.Name);
            }
            if (!element.HasElements && !string.IsNullOrWhiteSpace(element.Value))
            {
                return Convert(element.Value.Trim(), type);
            }
            object obj = Activator.CreateInstance(type);
            Fill(obj, element, component, names);
            return obj;
        }

        private static void Fill(object obj, XElement element, object component, Dictionary<string, object> names)
        {
            Type type = obj.GetType();
            foreach (XAttribute attr in element.Attributes())
            {
                if (attr.IsNamespaceDeclaration || (attr.Name.Namespace == XamlNamespace && attr.Name.LocalName != "Name"))
                {
                    continue;
                }
                string name = attr.Name.LocalName;
                if (name == "Name")
                {
                    names[attr.Value] = obj;
                    if (obj is FrameworkElement)
                    {
                        ((FrameworkElement)obj).Name = attr.Value;
                    }
                }
                else if (name.Contains("."))
                {
                    SetAttached(obj, element.Name.Namespace + name.Substring(0, name.IndexOf('.')), name.Substring(name.IndexOf('.') + 1), attr.Value);
                }
                else if (type.GetEvent(name) != null)
                {
                    EventInfo ev = type.GetEvent(name);
                    MethodInfo handler = component.GetType().GetMethod(attr.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, component, handler));
                }
                else
                {
                    PropertyInfo prop = type.GetProperty(name);
                    // An attribute whose property is missing, read-only or of a type Convert
                    // cannot handle is dropped without error here; Silverlight's XAML parser
                    // raises a XamlParseException for an unknown attribute.
                    object value = prop != null && prop.CanWrite ? Convert(attr.Value, prop.PropertyType) : NoValue;
                    if (value != NoValue)
                    {
                        prop.SetValue(obj, value);
                    }
                }
            }
            ContentPropertyAttribute content = type.GetCustomAttribute<ContentPropertyAttribute>(true);
            // A child element on a type with no content property, or a property element naming no
            // property, is skipped in this stub; Silverlight reports such XAML as a parse error.
            foreach (XElement child in element.Elements())
            {
                string local = child.Name.LocalName;
                if (local.Contains("."))
                {
                    PropertyInfo prop = type.GetProperty(local.Substring(local.IndexOf('.') + 1));
                    if (prop != null)
                    {
                        foreach (XElement item in child.Elements())
                        {
                            AddOrSet(obj, prop, item, Create(item, component, names));
                        }
                    }
                }
                else if (content != null)
                {
                    AddOrSet(obj, type.GetProperty(content.Name), child, Create(child, component, names));
                }
            }
        }

        /// <summary>
        /// Adds the value to the property's collection or dictionary, or sets the property to it.
        /// </summary>
        private static void AddOrSet(object obj, PropertyInfo prop, XElement item, object value)
        {
            object current = prop.GetValue(obj);
            if (current is IDictionary)
            {
                XAttribute key = item.Attribute(XName.Get("Key", XamlNamespace)) ?? item.Attribute(XName.Get("Name", XamlNamespace));
                ((IDictionary)current)[key.Value] = value;
            }
            else if (current is IList && !(value is IList))
            {
                ((IList)current).Add(value);
            }
            else
            {
                prop.SetValue(obj, value);
            }
        }

        private static void SetAttached(object obj, XName ownerName, string property, string text)
        {
            Type owner = ResolveType(ownerName);
            FieldInfo field = owner == null ? null : owner.GetField(property + "Property", BindingFlags.Public | BindingFlags.Static);
            DependencyObject target = obj as DependencyObject;
            // An attached property with an unknown owner type or missing Property field is
            // silently ignored here, where Silverlight fails the parse.
            if (field == null || target == null)
            {
                return;
            }
            DependencyProperty dp = (DependencyProperty)field.GetValue(null);
            object value = Convert(text, dp.PropertyType);
            if (value != NoValue)
            {
                target.SetValue(dp, value);
            }
        }

        private static Type ResolveType(XName name)
        {
            string ns = name.NamespaceName;
            if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                string clr = ns.Substring("clr-namespace:".Length).Split(';')[0];
                return AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => a.GetType(clr + "." + name.LocalName))
                    .FirstOrDefault(t => t != null);
            }
            Assembly stand = typeof(UIElement).Assembly;
            return PresentationNamespaces
                .Select(n => stand.GetType(n + "." + name.LocalName))
                .FirstOrDefault(t => t != null);
        }

        /// <summary>
        /// Converts attribute text to the property's type; NoValue where the stand-in has no conversion.
        /// </summary>
        private static object Convert(string text, Type type)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type == typeof(double))
            {
                return text == "Auto" ? double.NaN : double.Parse(text, inv);
            }
            if (type == typeof(int) || type == typeof(bool))
            {
                return System.Convert.ChangeType(text, type, inv);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(Brush) || type == typeof(Color))
            {
                Color color = ParseColor(text);
                return type == typeof(Color) ? (object)color : new SolidColorBrush(color);
            }
            if (type == typeof(TimeSpan) || type == typeof(KeyTime))
            {
                TimeSpan span = TimeSpan.Parse(text, inv);
                return type == typeof(TimeSpan) ? (object)span : KeyTime.FromTimeSpan(span);
            }
            if (type == typeof(PropertyPath))
            {
                return new PropertyPath(text);
            }
            return NoValue;
        }

        private static Color ParseColor(string text)
        {
            if (text.StartsWith("#", StringComparison.Ordinal))
            {
                string hex = text.Substring(1);
                uint argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                if (hex.Length == 6)
                {
                    argb |= 0xFF000000;
                }
                return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
            }
            PropertyInfo named = typeof(Colors).GetProperty(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (named == null)
            {
                throw new FormatException("Unknown colour " + text);
            }
            return (Color)named.GetValue(null);
        }
    }
}
