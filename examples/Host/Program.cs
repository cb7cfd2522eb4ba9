using System;
using System.Windows.Hosting;

namespace GifEffect.Host
{
    /// <summary>
    /// Creates the application, as the Silverlight plug-in would, and hands it to the stand-in host,
    /// which reads its commands from standard input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            new PluginHost(new App(), Console.In).Run();
        }
    }
}
