/*
 * Runs the app the way the plug-in host does and keeps what it printed. AppRun.Start builds an
 * App, lets a test adjust it, then feeds a newline-separated command script to PluginHost while
 * Console output and error go into strings. Photo builds one fixed 160x120 image per process,
 * writes it as a PNG in the temp folder and hands out copies of its pixels for comparison.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Hosting;
using System.Windows.Media.Imaging;
using StbImageWriteSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GifEffect.Tests
{
    /// <summary>
    /// Starts the app as the plug-in does, through the stand-in host, with the given commands, and
    /// keeps what it printed.
    /// </summary>
    internal sealed class AppRun
    {
        public App App;
        public string Out;
        public string Err;

        /// <summary>
        /// Casts whatever the script left as RootVisual; if that is not a MainPage, the cast throws
        /// InvalidCastException.
        /// </summary>
        public MainPage Page
        {
            get { return (MainPage)App.RootVisual; }
        }

        /// <summary>
        /// before runs on the fresh App ahead of the script, so a test can plant state such as a
        /// logo before the commands play. Console is swapped for the whole process, which is why
        /// this assembly turns off test parallelization. The finally restores the old writers even
        /// when Run throws, but then the exception propagates and no AppRun is returned.
        /// </summary>
        public static AppRun Start(string script, Action<App> before = null)
        {
            App app = new App();
            if (before != null)
            {
                before(app);
            }
            StringWriter output = new StringWriter();
            StringWriter error = new StringWriter();
            TextWriter oldOut = Console.Out;
            TextWriter oldErr = Console.Error;
            Console.SetOut(output);
            Console.SetError(error);
            try
            {
                new PluginHost(app, new StringReader(script)).Run();
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldErr);
            }
            return new AppRun { App = app, Out = output.ToString(), Err = error.ToString() };
        }

        /// <summary>
        /// Picks the test photo and effect number index in the effect list.
        /// </summary>
        public static AppRun Effect(int index, Action<App> before = null)
        {
            // Reading Photo.Path runs Photo's static setup, which writes the PNG before the script
            // names it; the path is the script line after the click.
            return Start("click btnSelPhoto\n" + Photo.Path + "\nselect cboEffect " + index + "\n", before);
        }

        public static ChildWindow[] OpenWindows()
        {
            return ChildWindow.OpenWindows.ToArray();
        }

        public static T Window<T>() where T : ChildWindow
        {
            // Null when no window of type T is open; SingleOrDefault throws if two are open.
            return OpenWindows().OfType<T>().SingleOrDefault();
        }

        /// <summary>
        /// Empties the app's isolated storage, where Login keeps Data.txt and LoginState.txt.
        /// </summary>
        public static void ClearStore()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                foreach (string file in store.GetFileNames())
                {
                    store.DeleteFile(file);
                }
            }
        }

        public static string ReadStore(string file)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(file))
                {
                    return null;
                }
                using (StreamReader reader = new StreamReader(store.OpenFile(file, FileMode.Open)))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }

    /// <summary>
    /// The test photo: a 160x120 colour gradient with a red square at (40..79, 30..69), as a PNG.
    /// </summary>
    internal static class Photo
    {
        public const int Width = 160;
        public const int Height = 120;
        /// <summary>
        /// Static initializers run in textual order, so Pixels must stay above Path: Write reads
        /// Pixels, and with the order swapped it would get null.
        /// </summary>
        public static readonly int[] Pixels = Make();
        public static readonly string Path = Write(Width, Height, Pixels, "photo");

        private static int[] Make()
        {
            int[] px = new int[Width * Height];
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    bool square = x >= 40 && x < 80 && y >= 30 && y < 70;
                    // Integer division keeps channels within 0..255: column 159 gives red
                    // 159*255/160 = 253, and row 119 gives green 252.
                    px[y * Width + x] = square ? Argb(255, 220, 30, 30) : Argb(255, x * 255 / Width, y * 255 / Height, 128);
                }
            }
            return px;
        }

        public static string Write(int width, int height, int[] pixels, string name)
        {
            // Unpacks each ARGB int into R, G, B, A bytes; each byte cast keeps the low eight bits
            // of its shift. pixels must hold width*height entries.
            byte[] rgba = new byte[width * height * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                rgba[i * 4] = (byte)(pixels[i] >> 16);
                rgba[i * 4 + 1] = (byte)(pixels[i] >> 8);
                rgba[i * 4 + 2] = (byte)pixels[i];
                rgba[i * 4 + 3] = (byte)(pixels[i] >> 24);
            }
            // The process id keeps concurrent test processes apart; a second Write with the same
            // name overwrites the first.
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gifeffect-" + name + "-" + Environment.ProcessId + ".png");
            using (Stream stream = File.Create(path))
            {
                new ImageWriter().WritePng(rgba, width, height, ColorComponents.RedGreenBlueAlpha, stream);
            }
            return path;
        }

        public static WriteableBitmap Bitmap()
        {
            WriteableBitmap bmp = new WriteableBitmap(Width, Height);
            Array.Copy(Pixels, bmp.Pixels, Pixels.Length);
            return bmp;
        }

        public static int At(int x, int y)
        {
            return Pixels[y * Width + x];
        }

        public static int Argb(int a, int r, int g, int b)
        {
            // Alpha 255 sets the sign bit, so opaque colours are negative: Argb(255, 255, 255,
            // 255) is -1.
            return (a << 24) | (r << 16) | (g << 8) | b;
        }
    }
}
