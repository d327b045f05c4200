using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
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
    /// The stand-in server: plain HTTP on 127.0.0.1, and optionally the same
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
        TcpListener http;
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

            http = new TcpListener(IPAddress.Loopback, httpPort);
            http.Start();
            HttpPort = ((IPEndPoint)http.LocalEndpoint).Port;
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
            if (h != null) h.Stop();
            TlsPort = -1;
        }

        public void Dispose()
        {
            Stop();
        }

        void HttpLoop(object state)
        {
            var listener = (TcpListener)state;
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch { return; } // stopped
                new Thread(() => Handle(client)) { IsBackground = true }.Start();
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

        void Handle(TcpClient client)
        {
            using (client)
            {
                // Requests on one connection, one after the other, until the client closes it; an
                // idle connection is closed after longer than the client keeps it.
                client.ReceiveTimeout = 150000;
                var stream = client.GetStream();
                while (HandleOne(client, stream)) { }
            }
        }

        /// <summary>Reads one request and answers it; false when the connection is done.</summary>
        bool HandleOne(TcpClient client, NetworkStream stream)
        {
            int status = 500;
            string contentType = "text/plain", text = "", cookie = null;
            try
            {
                // The request line and headers, then a form body of Content-Length bytes.
                var head = new StringBuilder();
                while (!head.ToString().EndsWith("\r\n\r\n"))
                {
                    int b = stream.ReadByte();
                    if (b < 0) return false;
                    head.Append((char)b);
                }
                var lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                var requestLine = lines[0].Split(' ');
                var headers = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
                foreach (var line in lines.Skip(1))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
                if (string.Equals(headers["Expect"], "100-continue", StringComparison.OrdinalIgnoreCase))
                    Send(stream, "HTTP/1.1 100 Continue\r\n\r\n", new byte[0]);
                var body = new byte[int.Parse(headers["Content-Length"] ?? "0")];
                for (int read = 0; read < body.Length; )
                {
                    int n = stream.Read(body, read, body.Length - read);
                    if (n <= 0) return false;
                    read += n;
                }

                var raw = requestLine[1];
                if (raw.StartsWith("http://")) raw = raw.Substring(raw.IndexOf('/', 7)); // absolute-form, as sent to a proxy
                int q = raw.IndexOf('?');
                var path = q >= 0 ? raw.Substring(0, q) : raw;
                var call = new Call();
                ParseForm(q >= 0 ? raw.Substring(q + 1) : "", call.Params);
                if ((headers["Content-Type"] ?? "").StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                    ParseForm(Encoding.UTF8.GetString(body), call.Params);
                call.Session = call.Params["session"] ?? CookieValue(headers["Cookie"], SessionCookieName);
                call.Authority = headers["Host"] ?? ("127.0.0.1:" + HttpPort);
                lock (tlsConnections)
                    call.Scheme = tlsBackendPorts.Contains(((IPEndPoint)client.Client.RemoteEndPoint).Port) ? "https" : "http";

                status = 200;
                var lowerPath = path.ToLowerInvariant();
                if (lowerPath == "/api/xml")
                {
                    contentType = "text/xml; charset=utf-8";
                    lock (sync) text = Api(call);
                    WriteLog(requestLine[0] + " action=" + call.Params["action"]);
                }
                else
                {
                    contentType = "text/html; charset=utf-8";
                    lock (sync) text = Page(lowerPath, call, out status);
                    WriteLog(requestLine[0] + " " + path + " " + status);
                }
                cookie = call.NewCookie;
            }
            catch (IOException) { return false; } // closed or idle too long
            catch (Exception e)
            {
                WriteLog("error: " + e);
                status = 500;
            }

            try
            {
                var bytes = new UTF8Encoding(false).GetBytes(text);
                Send(stream, "HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\nContent-Type: " + contentType +
                    "\r\nContent-Length: " + bytes.Length + "\r\n" +
                    (cookie != null ? "Set-Cookie: " + SessionCookieName + "=" + cookie + "; path=/; HttpOnly\r\n" : "") + "\r\n", bytes);
                return true;
            }
            catch (IOException) { return false; } // the client went away
        }

        static void Send(Stream stream, string head, byte[] body)
        {
            var bytes = Encoding.ASCII.GetBytes(head);
            stream.Write(bytes, 0, bytes.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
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
