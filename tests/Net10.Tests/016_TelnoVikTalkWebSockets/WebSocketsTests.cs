/*
 * Starts a full slim web app for each test and drives it through a ClientWebSocket, sending one
 * JSON request and reading one JSON reply at a time on the same connection. The app gets in-memory
 * settings, the experiments and web sockets modules, the module settings, an in-memory message
 * sender and the "echo" handler. It maps the socket endpoint at /ws on a port the server chooses.
 * The event bus address points at an HttpListener that no loop serves, and only the presence test
 * reads a request from it.
 */
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text.Json;
using Backyard.Hosting.Microsoft;
using Backyard.Messaging;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.AuditLog.Extensions;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.DistributedCache.Extensions;
using TelnoVik.Talk.EventBus.Client.Extensions;
using TelnoVik.Talk.Experiments;
using TelnoVik.Talk.Experiments.Models;
using TelnoVik.Talk.Experiments.Models.Rules;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Applications;
using TelnoVik.Talk.Platform.UserDomains.Applications.Domain;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Extensions;
using TelnoVik.Talk.Platform.Users.Services;
using TelnoVik.Talk.SignInTokens;
using TelnoVik.Talk.SignInTokens.Events;
using TelnoVik.Talk.TelemetryMetrics;
using TelnoVik.Talk.WebSockets;
using TelnoVik.Talk.WebSockets.Extensions;
using Tests.TelnoVikTalk025;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkWebSockets;

/// <summary>
/// A Talk web host serving the socket endpoint through WebSocketsModule (and through it sign-in tokens, domain
/// applications and users) on the Mongo replacement; the event bus is a loopback listener, the message bus kept in memory.
/// </summary>
public class WebSocketsTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly MongoServerFixture _mongo;
    private readonly ElasticServerFixture _elastic;
    /// <summary>
    /// Twelve hex characters of a new GUID that suffix domain ids and the audit index template,
    /// keeping each test's data apart from the rest in the shared fixtures; xUnit builds a new
    /// instance per test, so each test gets its own value.
    /// </summary>
    private readonly string _run = Guid.NewGuid().ToString("N")[..12];
    /// <summary>
    /// Nothing answers this listener in the background, so a posted event waits until a test calls
    /// GetContextAsync.
    /// </summary>
    private readonly HttpListener _eventBus = new();
    private WebApplication _app;
    private Uri _endpoint;

    public WebSocketsTests(MongoServerFixture mongo, ElasticServerFixture elastic)
    {
        _mongo = mongo;
        _elastic = elastic;
    }

    public async Task InitializeAsync()
    {
        // HttpListener needs an explicit port, so a TcpListener on port 0 finds a free one and is
        // stopped before the prefix is added.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var eventBusPort = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _eventBus.Prefixes.Add($"http://127.0.0.1:{eventBusPort}/");
        _eventBus.Start();

        var builder = WebApplication.CreateSlimBuilder();
        // Port 0 lets the server pick a port, and the real address is read after start.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string>
        {
            ["MongoDb:CommonConnectionString"] = _mongo.ConnectionString,
            ["EventBus:ServiceUrl"] = $"http://127.0.0.1:{eventBusPort}/",
            ["EventBus:ApiKey"] = "event-bus-key",
            ["AuditLogService:Host"] = _elastic.Url,
            ["AuditLogService:Login"] = "talk",
            ["AuditLogService:Password"] = "secret",
            ["AuditLogService:IndexTemplate"] = "talk-audit-" + _run,
        });
        builder.Host.UseBackyard<ExperimentsModule>().UseBackyard<WebSocketsModule>();
        // PublishedMessages takes the message sender's place so that a test can inspect the events
        // handed to it.
        builder.Services.AddMongoDbContext(builder.Configuration)
               .AddCacheConfiguration(builder.Configuration, builder.Environment)
               .AddUsersSettings(builder.Configuration)
               .AddAuditLogSettings(builder.Configuration)
               .AddEventBusSettings(builder.Configuration)
               .AddWebSocketsSettings(builder.Configuration)
               .AddSingleton<IMessageSender, PublishedMessages>()
               .AddSingleton(new TelemetryInstrumentation("Talk.Tests.WebSockets"));
        // Routes requests whose action is "echo" to EchoHandler.
        builder.Services.RegisterWsHandlers<EchoHandler>("echo");
        _app = builder.Build();
        // The web socket middleware has to be in the pipeline before the endpoint mapping, or the
        // upgrade request is not accepted.
        _app.UseWebSockets();
        _app.MapWebSocketManager([new PathString("/ws")]);
        await _app.StartAsync();
        var address = _app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        _endpoint = new Uri(address.Replace("http://", "ws://") + "/ws");
        // Stores the presence experiment with a 100 percent rule once the app has started, which
        // is what lets the first test expect a presence event.
        await Get<IExtendedRepository<ExperimentInfo>>()
              .AddAsync(ExperimentInfo.Create("EnableSendingPresenceEvents", 1, [CustomPropertyPercentageExperimentRule.Create(100)]));
    }

    public async Task DisposeAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
        _eventBus.Close();
    }

    /// <summary>
    /// Resolves services from the running app's root provider.
    /// </summary>
    private T Get<T>() => _app.Services.GetRequiredService<T>();

    private async Task<ClientWebSocket> Connect()
    {
        var client = new ClientWebSocket();
        await client.ConnectAsync(_endpoint, CancellationToken.None);
        return client;
    }

    private async Task<User> NewUser(string domainId)
    {
        // A random key suffix keeps users created in different tests distinct in the shared
        // database.
        var user = User.Create(UserDomain.Create(domainId, domainId, "Team", UserDomainAuthInfo.Empty), "anna-" + Guid.NewGuid().ToString("N")[..8],
                               null, "Анна", "Смирнова", null, null, null, null, null);
        await Get<IUsersService>().CreateUser(user);
        return user;
    }

    [Fact]
    public async Task A_client_connects_by_a_sign_in_token_its_request_is_answered_by_the_registered_handler_and_its_presence_reaches_the_event_bus()
    {
        var domainId = "team-" + _run;
        var user = await NewUser(domainId);
        // Issues a token for this user that is valid for one hour.
        var token = await Get<ISignInTokenService>().EmitNew(SignInToken.CreateForUser(user, DateTime.UtcNow.AddHours(1)));

        using var client = await Connect();
        // The sessionId in the connect reply identifies the session in every later request.
        var connected = await Exchange(client, new { action = "connect", requestId = "1", data = new { apiVersion = 1, clientId = "web-1", domainId, token = token.Key } });
        var sessionId = connected.GetProperty("data").GetProperty("sessionId").GetString();
        // A request with an unknown session id gets status sessionNotFound and leaves the
        // connection usable for the next request.
        var unknown = await Exchange(client, new { action = "echo", requestId = "2", sessionId = "no-such-session", data = new { text = "hi" } });
        var echoed = await Exchange(client, new { action = "echo", requestId = "3", sessionId, data = new { text = "hi" } });

        // Takes the first request posted to the event bus, waiting at most 10 seconds; closing the
        // response answers it with the default status.
        var presence = await _eventBus.GetContextAsync().WaitAsync(TimeSpan.FromSeconds(10));
        using var update = await JsonDocument.ParseAsync(presence.Request.InputStream);
        presence.Response.Close();
        await client.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);

        Assert.Equal("ok", connected.GetProperty("status").GetString());
        Assert.Equal("1", connected.GetProperty("requestId").GetString());
        Assert.Equal("sessionNotFound", unknown.GetProperty("status").GetString());
        Assert.Equal(("ok", "3"), (echoed.GetProperty("status").GetString(), echoed.GetProperty("requestId").GetString()));
        // The text is built by EchoHandler, so it shows the session was bound to this user's id,
        // key and domain.
        Assert.Equal($"hi from {user.Id} ({user.Key}) of {domainId}", echoed.GetProperty("data").GetProperty("text").GetString());
        var online = Assert.Single(update.RootElement.EnumerateArray());
        Assert.Equal(domainId, online.GetProperty("domainId").GetString());
        Assert.Equal(user.Id, online.GetProperty("userId").GetString());
        Assert.Equal(sessionId, online.GetProperty("payload").GetProperty("deviceId").GetString());
    }

    [Fact]
    public async Task A_client_connects_by_an_applications_api_key_on_behalf_of_the_applications_domain()
    {
        var domainId = "team-" + _run;
        // The application expires in a day and has no scope restrictions.
        var application = DomainApplication.Create(domainId, "CRM", "events", DateTime.UtcNow.AddDays(1),
                                                   new Dictionary<ScopeType, ScopeRestrictionType>(), TargetApiType.Public, null, "admin");
        await Get<IDomainApplicationService>().Create(domainId, application);

        using var client = await Connect();
        var connected = await Exchange(client, new { action = "connect", requestId = "1", data = new { apiVersion = 1, apiKey = application.Token } });
        var echoed = await Exchange(client, new { action = "echo", requestId = "2", sessionId = connected.GetProperty("data").GetProperty("sessionId").GetString(), data = new { text = "hi" } });

        Assert.Equal("ok", connected.GetProperty("status").GetString());
        // The expected text has an empty user id, so the handler's "{id} ({key})" renders as a
        // double space before the application's key.
        Assert.Equal($"hi from  ({application.Key}) of {domainId}", echoed.GetProperty("data").GetProperty("text").GetString());
    }

    [Fact]
    public async Task An_anonymous_guest_renames_itself_and_its_sign_in_token_takes_the_new_name()
    {
        var domainId = "team-" + _run;
        // Issues an anonymous guest token for this domain that is valid for one hour.
        var token = await Get<ISignInTokenService>().EmitNew(SignInToken.CreateForAnonymous(domainId, "Гость", "anon-1", ["daily"], DateTime.UtcNow.AddHours(1)));

        using var client = await Connect();
        var connected = await Exchange(client, new { action = "connect", requestId = "1", data = new { apiVersion = 1, domainId, token = token.Key } });
        var sessionId = connected.GetProperty("data").GetProperty("sessionId").GetString();
        // change_name renames the session, so the next echo carries the new name, and it renames
        // the stored token as well, which is read back below.
        var renamed = await Exchange(client, new { action = "change_name", requestId = "2", sessionId, data = new { newName = "Пётр" } });
        var echoed = await Exchange(client, new { action = "echo", requestId = "3", sessionId, data = new { text = "hi" } });

        Assert.Equal("anon-1", connected.GetProperty("data").GetProperty("anonymousId").GetString());
        Assert.Equal("ok", renamed.GetProperty("status").GetString());
        Assert.Equal($"hi from Пётр of {domainId}", echoed.GetProperty("data").GetProperty("text").GetString());
        var stored = Get<IExtendedRepository<SignInToken>>().GetAll().Single(x => x.Key == token.Key);
        Assert.Equal("Пётр", stored.AnonymousInfo!.Name);
        // The rename also publishes a TokenUpdatedEvent for this token key through the in-memory
        // sender.
        Assert.Contains(((PublishedMessages)Get<IMessageSender>()).Events, e => e is TokenUpdatedEvent updated && updated.TokenKey == token.Key);
    }

    [Fact]
    public async Task A_connection_without_a_live_credential_is_refused()
    {
        var domainId = "team-" + _run;
        var removed = await NewUser(domainId);
        // The token is issued while the user exists; the user is then deleted and saved, so the
        // token by itself must no longer sign in.
        var removedUsersToken = await Get<ISignInTokenService>().EmitNew(SignInToken.CreateForUser(removed, DateTime.UtcNow.AddHours(1)));
        removed.Delete();
        await Get<IUsersService>().UpdateUser(removed);
        // This application expired a minute ago.
        var expired = DomainApplication.Create(domainId, "Old", "events", DateTime.UtcNow.AddMinutes(-1),
                                               new Dictionary<ScopeType, ScopeRestrictionType>(), TargetApiType.Public, null, "admin");
        await Get<IDomainApplicationService>().Create(domainId, expired);

        using var client = await Connect();
        // Six attempts on one connection: no credential, an unknown token, a valid token under
        // another domain, the deleted user's token in its own domain, an unknown API key and the
        // expired application's key.
        object[] credentials =
        [
            new { apiVersion = 1 },
            new { apiVersion = 1, domainId, token = "no-such-token" },
            new { apiVersion = 1, domainId = "other-" + _run, token = removedUsersToken.Key },
            new { apiVersion = 1, domainId, token = removedUsersToken.Key },
            new { apiVersion = 1, apiKey = "no-such-key" },
            new { apiVersion = 1, apiKey = expired.Token },
        ];
        var statuses = new List<string>();
        foreach (var data in credentials)
            statuses.Add((await Exchange(client, new { action = "connect", requestId = "1", data })).GetProperty("status").GetString());

        // Each refusal is answered as unauthorized without closing the socket, because every later
        // attempt on the same client still gets a reply.
        Assert.All(statuses, status => Assert.Equal("unauthorized", status));
    }

    private static async Task<JsonElement> Exchange(ClientWebSocket client, object request)
    {
        // Sends the request as one complete text message.
        await client.SendAsync(JsonSerializer.SerializeToUtf8Bytes(request), WebSocketMessageType.Text, true, CancellationToken.None);
        var buffer = new byte[4096];
        // Makes a single receive of at most 4096 bytes, so each reply must arrive whole within
        // that size; WaitAsync throws TimeoutException if nothing arrives within 10 seconds.
        var received = await client.ReceiveAsync(buffer, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(10));
        // Clone gives an element that stays valid independently of the parsed document.
        return JsonDocument.Parse(buffer.AsMemory(0, received.Count)).RootElement.Clone();
    }

    /// <summary>Answers with who the session is: the user's id and key, or the guest's name, and the domain.</summary>
    private sealed class EchoHandler : IWsRequestHandler
    {
        public Task<WsResponse> Handle(WsRequest request)
        {
            // Deserialises the request's data into EchoData.
            var text = request.ReadData<EchoData>().Text;
            var user = request.UserSession!.User;
            // A guest is named by its anonymous name, and any other session by its user id
            // followed by its key in parentheses.
            var who = user.IsAnonymous ? user.AnonymousName : $"{user.UserId} ({user.UserKey})";
            return Task.FromResult(request.CreateResponse(new EchoData { Text = $"{text} from {who} of {user.DomainId}" }));
        }

        private sealed class EchoData
        {
            public string Text { get; init; }
        }
    }
}
