// Stand-in for the game's web server (login.php, addUser.php, display.php, addScore.php...): the
// console start. Serves until Ctrl+C or SIGTERM.
//   dotnet run --project stubs/WebServer -- [--port 8085] [--data ./serverdata]
// A port of 0 picks a free one; the URL it listens on is printed.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace WebServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8085;
            string folder = "./serverdata";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port" && int.TryParse(args[i + 1], out port)) continue;
                if (args[i] == "--data") { folder = args[i + 1]; continue; }
                Console.Error.WriteLine("usage: WebServer [--port N] [--data DIR]");
                return 2;
            }

            WebServerStandIn server = new WebServerStandIn();
            server.Start(port, folder);
            Console.WriteLine("[server] listening on " + server.Url + " (data: " + server.DataFile + ")");

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            using PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, e => { e.Cancel = true; stop.Set(); });
            stop.WaitOne();
            server.Stop();
            Console.WriteLine("[server] stopped");
            return 0;
        }
    }
}
