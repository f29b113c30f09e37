// Replacement Elasticsearch server (no Elasticsearch can be had here): dotnet ElasticServer.dll [--port 9200]
// listens on 127.0.0.1 until stopped (Ctrl+C or SIGTERM).
using ElasticServer;

var port = 9200;
for (var i = 0; i < args.Length - 1; i++)
    if (args[i] == "--port")
        port = int.Parse(args[i + 1]);

await using var server = new ElasticHttpServer(port);
await server.StartAsync();
Console.WriteLine($"ElasticServer listening on {server.Url}");

await server.WaitForShutdownAsync();
