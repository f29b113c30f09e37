// Replacement Elasticsearch server: the HTTP side. Answers the requests NEST 7 sends: the product check (GET /),
// document index (PUT/POST /{index}/_doc[/{id}]), bulk (POST [/{index}]/_bulk: index, create, delete) and search
// (GET/POST /{index}/_search). Documents are kept in memory per index and are visible to searches at once.
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ElasticServer;

public sealed class ElasticHttpServer : IAsyncDisposable
{
    private readonly int _port;
    private readonly DocumentStore _store = new();
    private WebApplication _app;

    /// <param name="port">Port on 127.0.0.1; 0 takes a free one (see <see cref="Url"/>).</param>
    public ElasticHttpServer(int port = 0)
    {
        _port = port;
    }

    public string Url { get; private set; }

    public async Task StartAsync()
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls($"http://127.0.0.1:{_port}");
        _app = builder.Build();
        _app.Run(HandleAsync);
        await _app.StartAsync();
        Url = _app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
    }

    /// <summary>Completes when the server is stopped (Ctrl+C or SIGTERM, which the host's console lifetime takes).</summary>
    public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

    private async Task HandleAsync(HttpContext context)
    {
        var request = context.Request;
        var segments = request.Path.Value!.Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
        string body;
        using (var reader = new StreamReader(request.Body, Encoding.UTF8))
            body = await reader.ReadToEndAsync();

        var (status, answer) = Dispatch(request.Method, segments, body);
        context.Response.StatusCode = status;
        context.Response.Headers["X-elastic-product"] = "Elasticsearch";
        if (request.Method == "HEAD")
            return;
        context.Response.ContentType = "application/json; charset=UTF-8";
        await context.Response.WriteAsync(answer.ToJsonString());
    }

    private (int, JsonNode) Dispatch(string method, string[] path, string body)
    {
        try
        {
            if (path.Length == 0 && method is "GET" or "HEAD")
                return (200, Info());
            if (path.Length >= 1 && path[^1] == "_bulk" && method is "POST" or "PUT")
                return (200, _store.Bulk(path.Length == 2 ? path[0] : null, body));
            // Search needs an index segment, so GET /_search, which Elasticsearch runs over all
            // indices, gets 400 here.
            if (path.Length == 2 && path[1] == "_search" && method is "GET" or "POST")
                return (200, _store.Search(path[0], string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body)!.AsObject()));
            // A document cannot be read or deleted by id here, and PUT without an id gets a
            // generated one, where Elasticsearch allows only POST for that.
            if (path.Length is 2 or 3 && path[1] == "_doc" && method is "PUT" or "POST")
            {
                var (status, result) = _store.Index(path[0], path.Length == 3 ? path[2] : null, JsonNode.Parse(body)!.AsObject(), create: false);
                return (status, result);
            }
            return (400, Error("invalid_request", $"no handler found for uri [/{string.Join('/', path)}] and method [{method}]"));
        }
        catch (Exception e) when (e is System.Text.Json.JsonException or FormatException or InvalidOperationException or ArgumentException)
        {
            return (400, Error("parsing_exception", e.Message));
        }
    }

    internal static JsonObject Error(string type, string reason)
    {
        return new JsonObject
        {
            ["error"] = new JsonObject { ["root_cause"] = new JsonArray(new JsonObject { ["type"] = type, ["reason"] = reason }), ["type"] = type, ["reason"] = reason },
            ["status"] = 400
        };
    }

    private static JsonObject Info()
    {
        return new JsonObject
        {
            ["name"] = "elastic-server",
            ["cluster_name"] = "elasticsearch",
            ["version"] = new JsonObject { ["number"] = "7.17.5", ["build_flavor"] = "default", ["lucene_version"] = "8.11.1" },
            ["tagline"] = "You Know, for Search"
        };
    }

    public async ValueTask DisposeAsync()
    {
        if (_app != null)
            await _app.DisposeAsync();
    }
}
