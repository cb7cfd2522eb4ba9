// Stand-in of the photo-sharing site's sign-in service (not the real service).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PhotoShare
{
    /// <summary>
    /// Answers the app's login2 and signup2 requests, with users kept in memory.
    /// </summary>
    public class SignInService : IDisposable
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, (string Password, string Email)> _users = new();
        private readonly int _port;
        private TcpListener _listener;
        private Thread _acceptThread;
        private volatile bool _running;

        /// <summary>
        /// Creates the service; port 0 picks a free loopback port.
        /// </summary>
        public SignInService(int port)
        {
            _port = port;
        }

        /// <summary>
        /// The real port once started.
        /// </summary>
        public int Port => _listener != null ? ((IPEndPoint)_listener.LocalEndpoint).Port : _port;

        /// <summary>
        /// Starts listening on the loopback address only.
        /// </summary>
        public void Start()
        {
            _listener = new TcpListener(IPAddress.Loopback, _port);
            _listener.Start();
            _running = true;
            _acceptThread = new Thread(AcceptLoop) { IsBackground = true };
            _acceptThread.Start();
        }

        /// <summary>
        /// Stops listening; connections in progress finish on their own.
        /// </summary>
        public void Stop()
        {
            if (_running)
            {
                _running = false;
                _listener.Stop();
                _acceptThread.Join(1000);
            }
        }

        public void Dispose() => Stop();

        private void AcceptLoop()
        {
            while (_running)
            {
                try
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(state => Handle((TcpClient)state), client);
                }
                catch (Exception)
                {
                    // Stop closed the listener (the loop ends), or one accept failed.
                }
            }
        }

        /// <summary>
        /// Reads the request line and headers (up to the blank line), answers, then closes.
        /// </summary>
        private void Handle(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    stream.ReadTimeout = 5000;
                    StreamReader reader = new StreamReader(stream, Encoding.Latin1);
                    string[] parts = (reader.ReadLine() ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                        // Headers are read and ignored.
                    }
                    string body = parts.Length >= 2 ? Answer(parts[1]) : null;
                    string status = body != null ? "200 OK" : "404 Not Found";
                    body = body ?? "not found";
                    byte[] bytes = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\n" +
                        "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                    stream.Write(bytes, 0, bytes.Length);
                    client.Client.Shutdown(SocketShutdown.Send);
                }
            }
            catch (Exception)
            {
                // A client that went away or timed out; nothing to answer.
            }
        }

        /// <summary>
        /// Returns the body for a request target (absolute or origin form), or null for 404.
        /// </summary>
        private string Answer(string target)
        {
            int scheme = target.IndexOf("://", StringComparison.Ordinal);
            int slash = scheme >= 0 ? target.IndexOf('/', scheme + 3) : 0;
            target = slash >= 0 ? target.Substring(slash) : "/";
            int mark = target.IndexOf('?');
            string path = (mark >= 0 ? target.Substring(0, mark) : target).TrimEnd('/');
            Dictionary<string, string> query = new Dictionary<string, string>();
            foreach (string pair in (mark >= 0 ? target.Substring(mark + 1) : "").Split('&'))
            {
                string[] kv = pair.Split('=', 2);
                query[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
            }
            string name = query.GetValueOrDefault("username", "");
            string password = query.GetValueOrDefault("password", "");
            string email = query.GetValueOrDefault("email", "");

            lock (_lock)
            {
                if (path.EndsWith("/index.php/signup2", StringComparison.Ordinal))
                {
                    if (_users.ContainsKey(name))
                    {
                        return "usererror";
                    }
                    if (_users.Values.Any(user => user.Email == email))
                    {
                        return "emailerror";
                    }
                    _users[name] = (password, email);
                    return "success";
                }
                if (path.EndsWith("/index.php/login2", StringComparison.Ordinal))
                {
                    return _users.TryGetValue(name, out var user) && user.Password == password ? "success" : "failed";
                }
            }
            return null;
        }
    }
}
