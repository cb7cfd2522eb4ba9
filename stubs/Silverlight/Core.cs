// Stand-in of the Silverlight runtime (System.Windows): dependency objects, elements and their
// events, only the members that GifEffect uses. Not Silverlight's code.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public struct Point
    {
        public Point(double x, double y) : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        /// <summary>
        /// Negative sizes are accepted here and in Rect; Silverlight's Size and Rect throw
        /// ArgumentException for them.
        /// </summary>
        public Size(double width, double height) : this()
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) : this()
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    /// <summary>
    /// An attached or plain property that DependencyObject.SetValue keys its values by.
    /// </summary>
    public class DependencyProperty
    {
        internal DependencyProperty(string name, Type propertyType, object defaultValue)
        {
            Name = name;
            PropertyType = propertyType;
            DefaultValue = defaultValue;
        }

        internal string Name { get; private set; }
        internal Type PropertyType { get; private set; }
        internal object DefaultValue { get; private set; }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return _values.TryGetValue(dp, out value) ? value : dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            // Stores any value without checking it against PropertyType and runs no change
            // callbacks, where Silverlight rejects a value of the wrong type with
            // ArgumentException.
            _values[dp] = value;
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class SizeChangedEventArgs : RoutedEventArgs
    {
        public Size NewSize { get; internal set; }
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public class UIElement : DependencyObject
    {
        private static UIElement _focused;

        public UIElement()
        {
            Visibility = Visibility.Visible;
        }

        public Visibility Visibility { get; set; }
        public Transform RenderTransform { get; set; }
        public Projection Projection { get; set; }
        public Geometry Clip { get; set; }
        public Effect Effect { get; set; }

        /// <summary>
        /// The element that holds this one, set when it is added to a panel or a content.
        /// </summary>
        internal UIElement VisualParent { get; set; }

        public event MouseEventHandler MouseEnter;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;

        internal void RaiseMouseEnter()
        {
            if (MouseEnter != null)
            {
                MouseEnter(this, new MouseEventArgs());
            }
        }

        /// <summary>
        /// Bubbles from this element up through its parents, as the button-up event does.
        /// </summary>
        internal void RaiseMouseLeftButtonUp()
        {
            MouseButtonEventArgs args = new MouseButtonEventArgs();
            for (UIElement e = this; e != null && !args.Handled; e = e.VisualParent)
            {
                if (e.MouseLeftButtonUp != null)
                {
                    e.MouseLeftButtonUp(e, args);
                }
            }
        }

        /// <summary>
        /// Takes the focus from the element that had it, raising LostFocus there and GotFocus here.
        /// </summary>
        internal bool TakeFocus()
        {
            if (_focused == this)
            {
                return true;
            }
            UIElement old = _focused;
            _focused = this;
            // Only the two elements themselves hear LostFocus and GotFocus, where Silverlight
            // bubbles both events up to their parents.
            if (old != null && old.LostFocus != null)
            {
                old.LostFocus(old, new RoutedEventArgs());
            }
            if (GotFocus != null)
            {
                GotFocus(this, new RoutedEventArgs());
            }
            return true;
        }

        internal static void ResetFocus()
        {
            _focused = null;
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class FrameworkElement : UIElement
    {
        public FrameworkElement()
        {
            Width = double.NaN;
            Height = double.NaN;
            Resources = new ResourceDictionary();
        }

        public double Width { get; set; }
        public double Height { get; set; }
        public string Name { get; set; }
        public ResourceDictionary Resources { get; set; }

        public event SizeChangedEventHandler SizeChanged;

        /// <summary>
        /// Names that LoadComponent found in the XAML of this element, when it is a component.
        /// </summary>
        internal Dictionary<string, object> NameScope { get; set; }

        public object FindName(string name)
        {
            for (UIElement e = this; e != null; e = e.VisualParent)
            {
                FrameworkElement fe = e as FrameworkElement;
                object found;
                if (fe != null && fe.NameScope != null && fe.NameScope.TryGetValue(name, out found))
                {
                    return found;
                }
            }
            // Falls back to a search of this element's subtree by Name. Silverlight's FindName
            // does not do this; it looks only in the XAML namescope.
            return FindInTree(this, name);
        }

        private static object FindInTree(UIElement element, string name)
        {
            FrameworkElement fe = element as FrameworkElement;
            if (fe != null && fe.Name == name)
            {
                return fe;
            }
            foreach (UIElement child in Rendering.Children(element))
            {
                object found = FindInTree(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A collection whose items get this collection's owner as their parent.
    /// </summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement _owner;

        internal UIElementCollection(UIElement owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            // Reparents an element that is already a child elsewhere, where Silverlight throws
            // InvalidOperationException.
            item.VisualParent = _owner;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            item.VisualParent = _owner;
            base.SetItem(index, item);
        }
    }
}

namespace System.Windows.Markup
{
    /// <summary>
    /// Names the property that a XAML element's content goes into.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs
    {
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}
