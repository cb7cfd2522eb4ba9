// Stand-in of the photo-sharing site's sign-in service (not the real service).
using System;
using System.Threading;

namespace PhotoShare
{
    /// <summary>
    /// Runs the stand-in on a loopback port until the process is stopped.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port) || port < 0 || port > 65535)
            {
                Console.Error.WriteLine("usage: PhotoShare PORT");
                return 1;
            }
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            using (SignInService service = new SignInService(port))
            {
                service.Start();
                Console.WriteLine("PhotoShare stand-in listening on 127.0.0.1:" + service.Port);
                stop.WaitOne();
            }
            return 0;
        }
    }
}
