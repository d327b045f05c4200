using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace MeetingServer
{
    /// <summary>
    /// The stand-in server: plain HTTP through HttpListener on 127.0.0.1, and optionally the same
    /// site over TLS on a second port (TLS is ended here and the bytes are passed to the HTTP
    /// port). State lives in memory, starting from the data file.
    /// </summary>
    public partial class Server : IDisposable
    {
        public const string DefaultCertificatePassword = "meetingserver";
        /// <summary>The session cookie's name, as the add-in sets it after common-info (Remoting.LogIn).</summary>
        public const string SessionCookieName = "BREEZESESSION";

        readonly object sync = new object();
        readonly Data data;
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>(); // cookie -> user id or null
        readonly List<TcpClient> tlsConnections = new List<TcpClient>();
        readonly HashSet<int> tlsBackendPorts = new HashSet<int>(); // local ports of forwarded TLS connections
        HttpListener http;
        TcpListener tls;
        X509Certificate2 certificate;
        int nextScoId;

        /// <summary>MeetingData.xml beside this assembly.</summary>
        public static string DefaultDataPath
        {
            get { return Path.Combine(AssemblyDirectory, "MeetingData.xml"); }
        }

        /// <summary>server.pfx beside this assembly (make-cert.sh makes it; the build copies it).</summary>
        public static string DefaultCertificatePath
        {
            get { return Path.Combine(AssemblyDirectory, "server.pfx"); }
        }

        static string AssemblyDirectory
        {
            get { return Path.GetDirectoryName(typeof(Server).Assembly.Location); }
        }

        /// <summary>The PKCS#12 file used for the TLS port; MEETINGSERVER_CERT overrides the default.</summary>
        public string CertificatePath { get; set; }
        public string CertificatePassword { get; set; }
        /// <summary>When set, one line per request is written here.</summary>
        public TextWriter Log { get; set; }

        /// <summary>The HTTP port in use after Start (0 before).</summary>
        public int HttpPort { get; private set; }
        /// <summary>The TLS port in use after Start, or -1 when TLS is not served.</summary>
        public int TlsPort { get; private set; } = -1;
        public bool IsRunning { get { return http != null; } }

        /// <summary>What a user types as server address: "127.0.0.1:port".</summary>
        public string HttpAddress { get { return "127.0.0.1:" + HttpPort; } }
        public string TlsAddress { get { return "127.0.0.1:" + TlsPort; } }

        public Server() : this(DefaultDataPath) { }

        public Server(string dataPath)
        {
            data = Data.Load(dataPath);
            nextScoId = 5000;
            foreach (var id in data.Scos.Keys)
            {
                int n;
                if (int.TryParse(id, out n) && n >= nextScoId) nextScoId = n + 1;
            }
            CertificatePath = Environment.GetEnvironmentVariable("MEETINGSERVER_CERT") ?? DefaultCertificatePath;
            CertificatePassword = DefaultCertificatePassword;
        }

        /// <summary>Serves plain HTTP only. Port 0 picks a free port (see HttpPort).</summary>
        public void Start(int httpPort)
        {
            Start(httpPort, -1);
        }

        /// <summary>
        /// Serves HTTP on httpPort and, when tlsPort is 0 or more, HTTPS on tlsPort. Port 0 picks a
        /// free port; the ports in use are in HttpPort and TlsPort.
        /// </summary>
        public void Start(int httpPort, int tlsPort)
        {
            if (http != null) throw new InvalidOperationException("Already started.");
            if (tlsPort >= 0)
            {
                if (!File.Exists(CertificatePath))
                    throw new FileNotFoundException("No TLS certificate; run make-cert.sh first.", CertificatePath);
                certificate = new X509Certificate2(CertificatePath, CertificatePassword);
            }

            for (int attempt = 0; ; attempt++)
            {
                int port = httpPort != 0 ? httpPort : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Prefixes.Add("http://localhost:" + port + "/");
                try
                {
                    listener.Start();
                    http = listener;
                    HttpPort = port;
                    break;
                }
                catch (HttpListenerException)
                {
                    listener.Close();
                    if (httpPort != 0 || attempt >= 5) throw;
                }
            }
            new Thread(HttpLoop) { IsBackground = true, Name = "http" }.Start(http);

            if (tlsPort >= 0)
            {
                try
                {
                    tls = new TcpListener(IPAddress.Loopback, tlsPort);
                    tls.Start();
                }
                catch
                {
                    Stop();
                    throw;
                }
                TlsPort = ((IPEndPoint)tls.LocalEndpoint).Port;
                new Thread(TlsLoop) { IsBackground = true, Name = "tls" }.Start(tls);
            }
        }

        public void Stop()
        {
            var h = http; http = null;
            var t = tls; tls = null;
            if (t != null) t.Stop();
            lock (tlsConnections)
            {
                foreach (var c in tlsConnections) c.Close();
                tlsConnections.Clear();
            }
            if (h != null) h.Close();
            TlsPort = -1;
        }

        public void Dispose()
        {
            Stop();
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        void HttpLoop(object state)
        {
            var listener = (HttpListener)state;
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch { return; } // stopped
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        // ---- TLS: end TLS here and pass the bytes to the HTTP port ----

        void TlsLoop(object state)
        {
            var listener = (TcpListener)state;
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch { return; } // stopped
                lock (tlsConnections) tlsConnections.Add(client);
                new Thread(() => Forward(client)) { IsBackground = true }.Start();
            }
        }

        void Forward(TcpClient client)
        {
            var backend = new TcpClient();
            int backendPort = -1;
            try
            {
                var ssl = new SslStream(client.GetStream(), false);
                ssl.AuthenticateAsServer(certificate, false, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
                backend.Connect(IPAddress.Loopback, HttpPort);
                backendPort = ((IPEndPoint)backend.Client.LocalEndPoint).Port;
                lock (tlsConnections) tlsBackendPorts.Add(backendPort);
                var plain = backend.GetStream();
                // Each direction closes both sockets when it ends, which ends the other one.
                var back = new Thread(() => { Pump(plain, ssl); client.Close(); backend.Close(); }) { IsBackground = true };
                back.Start();
                Pump(ssl, plain);
            }
            catch (Exception e)
            {
                WriteLog("tls: " + e.Message);
            }
            finally
            {
                client.Close();
                backend.Close();
                lock (tlsConnections)
                {
                    tlsConnections.Remove(client);
                    tlsBackendPorts.Remove(backendPort);
                }
            }
        }

        static void Pump(Stream from, Stream to)
        {
            var buffer = new byte[16384];
            try
            {
                int n;
                while ((n = from.Read(buffer, 0, buffer.Length)) > 0)
                {
                    to.Write(buffer, 0, n);
                    to.Flush();
                }
            }
            catch (Exception) { } // the other side closed; the caller closes both sockets
        }

        // ---- HTTP requests ----

        /// <summary>One request: its parameters (query, then form body), session and address.</summary>
        class Call
        {
            public NameValueCollection Params = new NameValueCollection();
            public string Session;      // from the session parameter or the session cookie
            public string Authority;    // host:port the client asked for
            public string Scheme;       // "https" when the request came through the TLS port
            public string NewCookie;    // set when the reply creates a session
        }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                var raw = request.RawUrl ?? "/";
                int q = raw.IndexOf('?');
                var path = q >= 0 ? raw.Substring(0, q) : raw;
                var call = new Call();
                ParseForm(q >= 0 ? raw.Substring(q + 1) : "", call.Params);
                if (request.HttpMethod == "POST" && request.HasEntityBody)
                {
                    string body;
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    if ((request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                        ParseForm(body, call.Params);
                }
                call.Session = call.Params["session"] ?? CookieValue(request.Headers["Cookie"], SessionCookieName);
                call.Authority = request.Headers["Host"] ?? request.Url.Authority;
                lock (tlsConnections)
                    call.Scheme = tlsBackendPorts.Contains(request.RemoteEndPoint.Port) ? "https" : "http";

                int status = 200;
                string contentType, text;
                var lowerPath = path.ToLowerInvariant();
                if (lowerPath == "/api/xml")
                {
                    contentType = "text/xml; charset=utf-8";
                    lock (sync) text = Api(call);
                    WriteLog(request.HttpMethod + " action=" + call.Params["action"]);
                }
                else
                {
                    contentType = "text/html; charset=utf-8";
                    lock (sync) text = Page(lowerPath, call, out status);
                    WriteLog(request.HttpMethod + " " + path + " " + status);
                }

                if (call.NewCookie != null)
                    response.Headers.Add("Set-Cookie", SessionCookieName + "=" + call.NewCookie + "; path=/; HttpOnly");
                var bytes = new UTF8Encoding(false).GetBytes(text);
                response.StatusCode = status;
                response.ContentType = contentType;
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception e)
            {
                WriteLog("error: " + e);
                try { response.StatusCode = 500; response.Close(); } catch { }
            }
        }

        /// <summary>Adds a=b&amp;c=d pairs (URL-decoded, '+' as space); repeated names keep every value.</summary>
        static void ParseForm(string text, NameValueCollection into)
        {
            foreach (var pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                var name = Decode(eq >= 0 ? pair.Substring(0, eq) : pair);
                var value = eq >= 0 ? Decode(pair.Substring(eq + 1)) : "";
                into.Add(name, value);
            }
        }

        static string Decode(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        static string CookieValue(string header, string name)
        {
            if (header == null) return null;
            foreach (var part in header.Split(';'))
            {
                var kv = part.Trim();
                if (kv.StartsWith(name + "=", StringComparison.Ordinal))
                    return kv.Substring(name.Length + 1);
            }
            return null;
        }

        void WriteLog(string line)
        {
            var log = Log;
            if (log == null) return;
            lock (log) log.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + line);
        }

        // ---- sessions ----

        const string CookieChars = "abcdefghijklmnopqrstuvwxyz0123456789";
        readonly Random random = new Random();

        string RandomString(int length)
        {
            var chars = new char[length];
            for (int i = 0; i < length; i++)
                chars[i] = CookieChars[random.Next(CookieChars.Length)];
            return new string(chars);
        }

        string NewSession(Call call)
        {
            string cookie;
            do cookie = RandomString(24); while (sessions.ContainsKey(cookie));
            sessions[cookie] = null;
            call.NewCookie = cookie;
            call.Session = cookie;
            return cookie;
        }

        /// <summary>The signed-in user of the call's session, or null.</summary>
        User SignedInUser(Call call)
        {
            string userId;
            if (call.Session == null || !sessions.TryGetValue(call.Session, out userId) || userId == null)
                return null;
            return FindUser(userId);
        }
    }
}
