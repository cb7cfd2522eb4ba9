// Stand-in of the Silverlight plug-in: it raises the application's Startup on one UI thread, then
// reads commands, one a line, until the input ends or "quit":
//   click NAME | type NAME TEXT | select NAME INDEX | wait SECONDS | snap FILE.png | print [NAME] | quit
// "print NAME" writes a TextBox's text or a button's or label's content; "print" alone writes each
// open child window's class and title, newest first.
// NAME is an x:Name in the page or in an open child window, newest first. Not Silverlight's code.
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using StbImageWriteSharp;

namespace System.Windows.Hosting
{
    public class PluginHost
    {
        private readonly Application _app;
        private Dispatcher _dispatcher;

        public PluginHost(Application app, TextReader input)
        {
            _app = app;
            Input = input;
        }

        /// <summary>
        /// The host's input; OpenFileDialog reads its file path from here.
        /// </summary>
        public static TextReader Input { get; private set; }

        public void Run()
        {
            _dispatcher = new Dispatcher();
            Dispatcher.Current = _dispatcher;
            ChildWindow.OpenWindows.Clear();
            UIElement.ResetFocus();
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(_dispatcher));
            try
            {
                Dispatcher.Invoke(_app.RaiseStartup);
                _dispatcher.Drain();
                string line;
                while ((line = Input.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (line.Trim().Length > 0)
                    {
                        Execute(line.Trim());
                        _dispatcher.Drain();
                    }
                }
                _app.RaiseExit();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private void Execute(string line)
        {
            string[] parts = line.Split(new[] { ' ' }, 3);
            string arg = parts.Length > 1 ? parts[1] : "";
            string rest = parts.Length > 2 ? parts[2] : "";
            bool onElement = parts[0] != "wait" && parts[0] != "snap" && (parts[0] != "print" || arg.Length > 0);
            UIElement target = onElement ? Find(arg) : null;
            if (onElement && !IsShown(target))
            {
                Console.Error.WriteLine("host: no element named '" + arg + "' is shown");
                return;
            }
            switch (parts[0])
            {
                case "click":
                    // A click here raises no MouseLeftButtonDown, unlike a real mouse click in
                    // Silverlight, where the button press comes before MouseLeftButtonUp and
                    // Click.
                    Dispatcher.Invoke(target.RaiseMouseEnter);
                    Dispatcher.Invoke(() => target.TakeFocus());
                    Dispatcher.Invoke(target.RaiseMouseLeftButtonUp);
                    if (target is Button)
                    {
                        Dispatcher.Invoke(((Button)target).RaiseClick);
                    }
                    break;
                case "type":
                    // The text is set in one step, outside Dispatcher.Invoke, so no key events are
                    // raised, unlike typing in Silverlight. An exception from a TextChanged
                    // handler also escapes Run instead of going to Application.UnhandledException.
                    if (target is PasswordBox)
                    {
                        ((PasswordBox)target).Password = rest;
                    }
                    else
                    {
                        ((TextBox)target).Text = rest;
                    }
                    break;
                case "select":
                    Dispatcher.Invoke(() => ((ComboBox)target).SelectedIndex = int.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "wait":
                    _dispatcher.Advance(TimeSpan.FromSeconds(double.Parse(arg, CultureInfo.InvariantCulture)));
                    break;
                case "snap":
                    Snap(arg);
                    break;
                case "print":
                    Print(target);
                    break;
                default:
                    Console.Error.WriteLine("host: unknown command '" + parts[0] + "'");
                    break;
            }
        }

        /// <summary>
        /// Writes the element's text, or without one, each open child window's class and title.
        /// </summary>
        private static void Print(UIElement target)
        {
            if (target == null)
            {
                for (int i = ChildWindow.OpenWindows.Count - 1; i >= 0; i--)
                {
                    Console.Out.WriteLine(ChildWindow.OpenWindows[i].GetType().Name + ": " + ChildWindow.OpenWindows[i].Title);
                }
            }
            else if (target is TextBox)
            {
                Console.Out.WriteLine(((TextBox)target).Text);
            }
            else if (target is ContentControl)
            {
                Console.Out.WriteLine(((ContentControl)target).Content);
            }
        }

        private UIElement Find(string name)
        {
            for (int i = ChildWindow.OpenWindows.Count - 1; i >= 0; i--)
            {
                UIElement found = ChildWindow.OpenWindows[i].FindName(name) as UIElement;
                if (found != null)
                {
                    return found;
                }
            }
            FrameworkElement page = _app.RootVisual as FrameworkElement;
            return page == null ? null : page.FindName(name) as UIElement;
        }

        private static bool IsShown(UIElement element)
        {
            for (UIElement e = element; e != null; e = e.VisualParent)
            {
                if (e.Visibility == Visibility.Collapsed)
                {
                    return false;
                }
            }
            return element != null;
        }

        /// <summary>
        /// Renders the page, then the open child windows centred over it, into a PNG.
        /// </summary>
        private void Snap(string path)
        {
            Size size = Rendering.SizeOf(_app.RootVisual);
            int w = Math.Max(1, Rendering.PixelSize(size.Width));
            int h = Math.Max(1, Rendering.PixelSize(size.Height));
            WriteableBitmap bmp = new WriteableBitmap(w, h);
            for (int i = 0; i < bmp.Pixels.Length; i++)
            {
                bmp.Pixels[i] = -1;
            }
            bmp.Render(_app.RootVisual, null);
            foreach (ChildWindow window in ChildWindow.OpenWindows)
            {
                Size ws = Rendering.SizeOf(window);
                // Open child windows are drawn centred without the dimming overlay that
                // Silverlight's ChildWindow lays over the page.
                bmp.Render(window, new TranslateTransform { X = Math.Max(0, (w - ws.Width) / 2), Y = Math.Max(0, (h - ws.Height) / 2) });
            }
            byte[] rgba = new byte[w * h * 4];
            for (int i = 0; i < bmp.Pixels.Length; i++)
            {
                int c = bmp.Pixels[i];
                int a = (c >> 24) & 255;
                rgba[i * 4 + 3] = (byte)a;
                for (int k = 0; k < 3 && a > 0; k++)
                {
                    rgba[i * 4 + k] = (byte)Math.Min(255, ((c >> (16 - 8 * k)) & 255) * 255 / a);
                }
            }
            using (Stream stream = File.Create(path))
            {
                new ImageWriter().WritePng(rgba, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            }
        }
    }
}
