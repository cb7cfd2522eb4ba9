// Stand-in of the Silverlight runtime (System.Windows.Controls): panels, controls, child windows
// and dialogs, only the members that GifEffect uses. No layout, no templates, no text drawing.
// Not Silverlight's code.
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Hosting;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        /// <summary>
        /// Always returns true here, because TakeFocus never fails. Silverlight's Focus returns
        /// false when the control cannot take focus, as when it is collapsed or not a tab stop.
        /// </summary>
        public bool Focus()
        {
            return TakeFocus();
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        private object _content;

        public object Content
        {
            get { return _content; }
            set
            {
                _content = value;
                if (value is UIElement)
                {
                    ((UIElement)value).VisualParent = this;
                }
            }
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        private UIElement _content;

        public UIElement Content
        {
            get { return _content; }
            set
            {
                _content = value;
                if (value != null)
                {
                    value.VisualParent = this;
                }
            }
        }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }
        public Brush Background { get; set; }
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = new DependencyProperty("Left", typeof(double), 0d);
        public static readonly DependencyProperty TopProperty = new DependencyProperty("Top", typeof(double), 0d);
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        private UIElement _child;

        public Brush Background { get; set; }

        public UIElement Child
        {
            get { return _child; }
            set
            {
                _child = value;
                if (value != null)
                {
                    value.VisualParent = this;
                }
            }
        }
    }

    public class Image : FrameworkElement
    {
        public Image()
        {
            Stretch = Stretch.Uniform;
        }

        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            if (Click != null)
            {
                Click(this, new RoutedEventArgs());
            }
        }
    }

    public class Label : ContentControl
    {
    }

    public class TextBox : Control
    {
        public TextBox()
        {
            Text = "";
        }

        public string Text { get; set; }
    }

    public class PasswordBox : Control
    {
        public PasswordBox()
        {
            Password = "";
        }

        public string Password { get; set; }
    }

    public class WebBrowser : FrameworkElement
    {
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ItemCollection : List<object>
    {
    }

    [ContentProperty("Items")]
    public class ComboBox : Control
    {
        private int _selectedIndex = -1;

        public ComboBox()
        {
            Items = new ItemCollection();
        }

        public ItemCollection Items { get; private set; }

        public event SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (value == _selectedIndex)
                {
                    return;
                }
                _selectedIndex = value;
                if (SelectionChanged != null)
                {
                    SelectionChanged(this, new SelectionChangedEventArgs());
                }
            }
        }
    }

    public class ComboBoxItem : ContentControl
    {
    }

    /// <summary>
    /// A dialog over the page. Closing asks OnClosing first; a cancel keeps it open.
    /// </summary>
    public class ChildWindow : ContentControl
    {
        internal static readonly List<ChildWindow> OpenWindows = new List<ChildWindow>();
        private bool? _dialogResult;

        public object Title { get; set; }

        public event EventHandler Closed;

        /// <summary>
        /// Setting it closes the window.
        /// </summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                Close();
            }
        }

        /// <summary>
        /// Only records the window as open; nothing is drawn or made modal, unlike Silverlight,
        /// which overlays the page with the window.
        /// </summary>
        public void Show()
        {
            if (!OpenWindows.Contains(this))
            {
                OpenWindows.Add(this);
            }
        }

        public void Close()
        {
            if (!OpenWindows.Contains(this))
            {
                return;
            }
            CancelEventArgs e = new CancelEventArgs();
            OnClosing(e);
            if (e.Cancel)
            {
                return;
            }
            OpenWindows.Remove(this);
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }

        protected virtual void OnClosing(CancelEventArgs e)
        {
        }
    }

    /// <summary>
    /// Asks the host's input for one file path.
    /// </summary>
    public class OpenFileDialog
    {
        public FileInfo File { get; private set; }

        /// <summary>
        /// Reads one path line from the host input instead of showing a file picker. No input or a
        /// blank line gives false, and a path to no existing file also gives false, though File
        /// still holds it.
        /// </summary>
        public bool? ShowDialog()
        {
            string path = PluginHost.Input == null ? null : PluginHost.Input.ReadLine();
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            File = new FileInfo(path.Trim());
            return File.Exists;
        }
    }
}

namespace System.Windows
{
    public enum MessageBoxResult
    {
        OK
    }

    /// <summary>
    /// Writes the message to standard output.
    /// </summary>
    public static class MessageBox
    {
        /// <summary>
        /// Returns OK at once, where Silverlight blocks on a modal box until the user closes it.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            Console.Out.WriteLine(messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}
