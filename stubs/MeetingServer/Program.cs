// MeetingServer: a stand-in for the web-meeting server's XML API (/api/xml?action=...) and the
// few HTML pages the add-in opens, for running and testing the add-in without the real server.
// It answers only what the add-in calls, keeps its state in memory (starting from MeetingData.xml)
// and listens on 127.0.0.1 only: HTTP on the first port, and HTTPS on the optional second port
// (certificate from make-cert.sh).
//
//   mono MeetingServer.exe <httpPort> [tlsPort] [--data file.xml] [--cert server.pfx] [--cert-password pw] [--quiet]

using System;
using System.Threading;

namespace MeetingServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int httpPort = -1, tlsPort = -1;
            string dataPath = null, certPath = null, certPassword = null;
            bool quiet = false;
            for (int i = 0; i < args.Length; i++)
            {
                int n;
                switch (args[i])
                {
                    case "--data": dataPath = args[++i]; break;
                    case "--cert": certPath = args[++i]; break;
                    case "--cert-password": certPassword = args[++i]; break;
                    case "--quiet": quiet = true; break;
                    default:
                        if (!int.TryParse(args[i], out n) || n < 0 || n > 65535) return Usage();
                        if (httpPort < 0) httpPort = n;
                        else if (tlsPort < 0) tlsPort = n;
                        else return Usage();
                        break;
                }
            }
            if (httpPort < 0) return Usage();

            var server = new Server(dataPath ?? Server.DefaultDataPath);
            if (certPath != null) server.CertificatePath = certPath;
            if (certPassword != null) server.CertificatePassword = certPassword;
            if (!quiet) server.Log = Console.Out;
            server.Start(httpPort, tlsPort);

            Console.WriteLine("Meeting server stand-in: http://" + server.HttpAddress + "/");
            if (server.TlsPort >= 0)
                Console.WriteLine("                         https://" + server.TlsAddress + "/");
            Console.WriteLine("Press Ctrl+C to stop.");

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            server.Stop();
            return 0;
        }

        static int Usage()
        {
            Console.Error.WriteLine("usage: mono MeetingServer.exe <httpPort> [tlsPort] [--data file.xml] [--cert server.pfx] [--cert-password pw] [--quiet]");
            Console.Error.WriteLine("       port 0 picks a free port");
            return 2;
        }
    }
}
