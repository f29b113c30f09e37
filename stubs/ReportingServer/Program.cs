// Starts the reporting service's stand-in (see ReportingServer.cs):
//   dotnet run --project stubs/ReportingServer -f net10.0 -- [--settings <file>] [--port <port>]
// The settings default to reportingserver.json beside the program; the port to the settings' one (5190).
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace ReportingServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var settingsFile = Path.Combine(AppContext.BaseDirectory, "reportingserver.json");
            int? port = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
                if (args[i] == "--settings")
                    settingsFile = args[i + 1];
                else if (args[i] == "--port")
                    port = int.Parse(args[i + 1]);
            using (var server = new ReportingServer(JObject.Parse(File.ReadAllText(settingsFile)), port))
            {
                Console.WriteLine($"Reporting service stand-in on {server.Root} (settings {Path.GetFullPath(settingsFile)})");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                    {
                        e.Cancel = true;
                        stop.Set();
                    };
                stop.Wait();
            }
        }
    }
}
