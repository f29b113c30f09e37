// Plain loopback stand-in for the Talk platform, which is not rebuilt here. One program plays:
// - the Talk API routes 082's ApiClient calls for the SIP gateway (dial-in validate and connect) and, after connect,
//   the media connector that joins the gateway's WebRTC side (MediaConnector);
// - the telephony registration service routes 076's client calls for the SIP adapter;
// - the conference server the adapter joins: XMPP over wss://.../jitsi/xmpp-websocket and plain RTP (ConferenceServer).
// The APIs answer on plain HTTP (TalkApiUrl), the conference server on HTTPS with the certificate named in the
// settings (ConferenceUrl). Settings: talkplatform.json beside the program, overridden by --TalkPlatform:Key=value.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Channels;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace TalkPlatformServer;

public sealed class TalkPlatformSettings
{
    /// <summary>Port of the Talk API and the registration service on 127.0.0.1 (0 takes a free one).</summary>
    public int HttpPort { get; set; }

    /// <summary>HTTPS port of the conference server on 127.0.0.1 (0 takes a free one).</summary>
    public int ConferencePort { get; set; }

    public string Certificate { get; set; }
    public string CertificateKey { get; set; }

    /// <summary>The numbers the platform knows: dial-in numbers of rooms and inner phones of users.</summary>
    public List<KnownNumber> Numbers { get; set; } = new();
}

public sealed class KnownNumber
{
    public string Number { get; set; }
    public string RoomName { get; set; }
    public string DomainId { get; set; }
    public string UserKey { get; set; }
}

public sealed class TalkPlatform : IAsyncDisposable
{
    private readonly WebApplication _app;
    private readonly TalkPlatformSettings _settings;
    private readonly ILogger _logger;
    private readonly ConcurrentDictionary<string, string> _callStatuses = new();

    private TalkPlatform(WebApplication app, TalkPlatformSettings settings)
    {
        _app = app;
        _settings = settings;
        _logger = app.Services.GetRequiredService<ILoggerFactory>().CreateLogger("TalkPlatform");
    }

    /// <summary>http://127.0.0.1:port of the Talk API and the registration service.</summary>
    public string TalkApiUrl { get; private set; }

    /// <summary>https://127.0.0.1:port of the conference server (the domain URL the adapter joins).</summary>
    public string ConferenceUrl { get; private set; }

    /// <summary>Every request the APIs received: "METHOD path?query", then the caller's key when it sent one.</summary>
    public Channel<string> Requests { get; } = Channel.CreateUnbounded<string>();

    /// <summary>Media connectors started for the gateway, by bridge session id.</summary>
    public ConcurrentDictionary<string, MediaConnector> Connectors { get; } = new();

    /// <summary>XMPP connections of conference participants, in the order they came.</summary>
    public ConcurrentQueue<ConferenceSession> Conferences { get; } = new();

    public static async Task<TalkPlatform> StartAsync(params string[] args)
    {
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Configuration.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "talkplatform.json"), optional: false).AddCommandLine(args);
        var settings = builder.Configuration.GetSection("TalkPlatform").Get<TalkPlatformSettings>() ?? new TalkPlatformSettings();
        var certificate = X509Certificate2.CreateFromPemFile(Path.Combine(AppContext.BaseDirectory, settings.Certificate),
                                                             Path.Combine(AppContext.BaseDirectory, settings.CertificateKey));
        builder.WebHost.ConfigureKestrel(kestrel =>
        {
            kestrel.Listen(IPAddress.Loopback, settings.HttpPort);
            kestrel.Listen(IPAddress.Loopback, settings.ConferencePort, listen => listen.UseHttps(certificate));
        });

        var platform = new TalkPlatform(builder.Build(), settings);
        platform.MapRoutes();
        await platform._app.StartAsync();
        var addresses = platform._app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses;
        platform.TalkApiUrl = addresses.First(a => a.StartsWith("http://"));
        platform.ConferenceUrl = addresses.First(a => a.StartsWith("https://"));
        return platform;
    }

    /// <summary>Completes when the server is stopped (Ctrl+C or SIGTERM).</summary>
    public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

    private void MapRoutes()
    {
        _app.UseWebSockets();
        _app.Use(async (context, next) =>
        {
            var request = context.Request;
            var key = request.Headers["X-Auth-Token"].FirstOrDefault() ?? request.Headers["X-API-Key"].FirstOrDefault();
            Requests.Writer.TryWrite($"{request.Method} {request.Path}{request.QueryString}{(key == null ? "" : " " + key)}");
            await next(context);
            _logger.LogInformation("{method} {path} -> {status}", request.Method, request.Path, context.Response.StatusCode);
        });

        // Talk API (082's ApiClient): a known number gets its room, any other is refused.
        _app.MapPost("/api/dial/incoming/validate", async (HttpContext context) =>
        {
            var body = await ReadBody(context);
            var known = Find((string)body["sipNumber"]);
            return known == null
                ? Error(StatusCodes.Status404NotFound, "NotFount", "The number is not known")
                : Results.Json(new { roomName = known.RoomName, domainId = known.DomainId });
        });
        _app.MapPost("/api/dial/incoming/connect", async (HttpContext context) =>
        {
            var body = await ReadBody(context);
            var sessionId = (string)body["sessionId"];
            var option = body["incomingCallOption"];
            if (sessionId == null || option == null)
                return Error(StatusCodes.Status400BadRequest, "BadRequest", "sessionId and incomingCallOption are required");
            var uri = new Uri($"wss://{(string)option["serverHostName"]}:{(int)option["serverPort"]}/?sessionId={sessionId}&role=offer");
            var connector = new MediaConnector(sessionId, (string)body["roomName"], _logger);
            Connectors[sessionId] = connector;
            _ = connector.RunAsync(uri);
            return Results.Json(new { isStarted = true });
        });

        // Telephony registration service (076's client).
        _app.MapPost("/api/telephony/servers/registration", () => Results.Json(new { }));
        _app.MapGet("/api/telephony/abonent", (string innerPhone) =>
        {
            var known = Find(innerPhone);
            return known == null ? Results.Json(new { found = false }) : Results.Json(new { found = true, user = new { key = known.UserKey } });
        });
        _app.MapPost("/api/telephony/calls/sip/incoming", async (HttpContext context) =>
        {
            var body = await ReadBody(context);
            var room = (string)body["predefinedRoomName"] ?? Find((string)body["toNumber"])?.RoomName;
            if (room == null)
                return Error(StatusCodes.Status404NotFound, "NotFound", "The number has no room");
            var callId = (string)body["talkSipCallId"];
            _callStatuses[callId] = "Called";
            return Results.Json(new
            {
                roomName = room, conferenceId = room, accessToken = Guid.NewGuid().ToString("N"), talkSipCallId = callId,
                domainUrl = ConferenceUrl,
            });
        });
        _app.MapGet("/api/telephony/calls/sip/statuses", (HttpContext context) => Results.Json(new
        {
            calls = context.Request.Query["talkSipCallId"].Select(id => new { talkSipCallId = id, status = _callStatuses.GetValueOrDefault(id!, "Calling") }),
        }));
        foreach (var (action, status) in new[] { ("answer", "Answered"), ("cancel", "Cancelled"), ("reject", "Rejected") })
        {
            _app.MapPost($"/api/telephony/calls/sip/{{id}}/{action}", (string id) =>
            {
                _callStatuses[id] = status;
                return Results.Json(new { });
            });
        }

        // Conference server: XMPP over WebSocket (RFC 7395).
        _app.Map("/jitsi/xmpp-websocket", async context =>
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }

            var session = new ConferenceSession(_logger);
            Conferences.Enqueue(session);
            await session.RunAsync(await context.WebSockets.AcceptWebSocketAsync("xmpp"), context.RequestAborted);
        });
    }

    private KnownNumber Find(string number) => _settings.Numbers.FirstOrDefault(n => n.Number == number);

    private static async Task<JsonNode> ReadBody(HttpContext context) =>
        await JsonNode.ParseAsync(context.Request.Body, new JsonNodeOptions { PropertyNameCaseInsensitive = true }) ?? new JsonObject();

    private static IResult Error(int status, string code, string message) => Results.Json(new { errorCode = code, errorMessage = message }, statusCode: status);

    public async ValueTask DisposeAsync()
    {
        foreach (var connector in Connectors.Values)
            connector.Dispose();
        foreach (var conference in Conferences)
            conference.Dispose();
        await _app.StopAsync();
        await _app.DisposeAsync();
    }
}
