// Stand-in of the Silverlight runtime: the application object, deployment, resource streams, the
// page's script window and isolated storage settings, only the members that GifEffect uses.
// Not Silverlight's code.
using System.Collections.Generic;
using System.IO;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public class StartupEventArgs : EventArgs
    {
    }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        internal ApplicationUnhandledExceptionEventArgs(Exception ex)
        {
            ExceptionObject = ex;
        }

        public Exception ExceptionObject { get; private set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            Resources = new ResourceDictionary();
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; set; }

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void RaiseStartup()
        {
            if (Startup != null)
            {
                Startup(this, new StartupEventArgs());
            }
        }

        internal void RaiseExit()
        {
            if (Exit != null)
            {
                Exit(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises UnhandledException; true when a handler marked the error handled.
        /// </summary>
        internal static bool ReportUnhandled(Exception ex)
        {
            Application app = Current;
            if (app == null || app.UnhandledException == null)
            {
                return false;
            }
            ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(ex);
            app.UnhandledException(app, args);
            return args.Handled;
        }

        /// <summary>
        /// Opens a file of the application's output folder by its relative URI; null where there is none.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            // Reads a loose file under the app's base folder, where Silverlight reads a resource
            // packed in the application package. The leading slash is trimmed so that Path.Combine
            // keeps the base folder instead of treating the URI as rooted.
            string path = Path.Combine(AppContext.BaseDirectory, uriResource.OriginalString.TrimStart('/'));
            if (!File.Exists(path))
            {
                return null;
            }
            return new StreamResourceInfo(File.OpenRead(path), null);
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }
    }

    public class Deployment : DependencyObject
    {
        private static readonly Deployment _current = new Deployment();

        public static Deployment Current
        {
            get { return _current; }
        }

        public Dispatcher Dispatcher
        {
            get { return Dispatcher.Current; }
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType)
        {
            // The content type is dropped, where Silverlight keeps it as ContentType.
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        private static readonly HtmlWindow _window = new HtmlWindow();

        public static HtmlWindow Window
        {
            get { return _window; }
        }
    }

    /// <summary>
    /// The page's script window; the stand-in writes each script it is given to standard error.
    /// </summary>
    public class HtmlWindow
    {
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// A plain in-memory dictionary: values last only as long as the process. Silverlight keeps
    /// them in isolated storage across sessions and offers Save.
    /// </summary>
    public class IsolatedStorageSettings : Dictionary<string, object>
    {
        private static readonly IsolatedStorageSettings _applicationSettings = new IsolatedStorageSettings();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return _applicationSettings; }
        }
    }
}
