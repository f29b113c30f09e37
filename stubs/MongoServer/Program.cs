// Replacement MongoDB server (no MongoDB server can be had here): dotnet MongoServer.dll [--port 27017]
// listens on 127.0.0.1 until stopped (Ctrl+C or SIGTERM).
using MongoServer;

var port = 27017;
for (var i = 0; i < args.Length - 1; i++)
    if (args[i] == "--port")
        port = int.Parse(args[i + 1]);

using var server = new WireServer(port);
server.Start();
Console.WriteLine($"MongoServer listening on 127.0.0.1:{server.Port}");

var stopped = new TaskCompletionSource();
Console.CancelKeyPress += (_, e) =>
{
    e.Cancel = true;
    stopped.TrySetResult();
};
AppDomain.CurrentDomain.ProcessExit += (_, _) => stopped.TrySetResult();
await stopped.Task;
