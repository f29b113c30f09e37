using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using Backyard.Hosting.Microsoft;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.DistributedCache.Extensions;
using TelnoVik.Talk.EventBus.Client.Extensions;
using TelnoVik.Talk.Experiments;
using TelnoVik.Talk.Experiments.Models;
using TelnoVik.Talk.Experiments.Models.Rules;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.TelemetryMetrics;
using TelnoVik.Talk.WebSockets;
using TelnoVik.Talk.WebSockets.Authorization;
using TelnoVik.Talk.WebSockets.Extensions;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkWebSockets;

public class WebSocketsTests : IClassFixture<MongoServerFixture>
{
    private readonly MongoServerFixture _mongo;

    public WebSocketsTests(MongoServerFixture mongo) => _mongo = mongo;

    [Fact]
    public async Task Client_connects_gets_a_session_its_request_is_answered_by_the_registered_handler_and_its_presence_reaches_the_event_bus()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var eventBusPort = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var eventBus = new HttpListener();
        eventBus.Prefixes.Add($"http://127.0.0.1:{eventBusPort}/");
        eventBus.Start();

        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string>
        {
            ["MongoDb:CommonConnectionString"] = _mongo.ConnectionString,
            ["EventBus:ServiceUrl"] = $"http://127.0.0.1:{eventBusPort}/",
            ["EventBus:ApiKey"] = "event-bus-key",
        });
        builder.Host.UseBackyard<ExperimentsModule>().UseBackyard<WebSocketsModule>();
        builder.Services.AddMongoDbContext(builder.Configuration)
               .AddCacheConfiguration(builder.Configuration, builder.Environment)
               .AddEventBusSettings(builder.Configuration)
               .AddWebSocketsSettings(builder.Configuration)
               .AddKeyedSingleton<IWsAuthenticator, TokenAuthenticator>(AuthenticatorType.Default)
               .AddSingleton<IAnonymousTokenHandler, NoAnonymousTokens>()
               .AddSingleton(new TelemetryInstrumentation("Talk.Tests.WebSockets"));
        builder.Services.RegisterWsHandlers<EchoHandler>("echo");
        await using var app = builder.Build();
        app.UseWebSockets();
        app.MapWebSocketManager([new PathString("/ws")]);
        await app.StartAsync();
        var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        await app.Services.GetRequiredService<IExtendedRepository<ExperimentInfo>>()
                 .AddAsync(ExperimentInfo.Create("EnableSendingPresenceEvents", 1, [CustomPropertyPercentageExperimentRule.Create(100)]));

        using var client = new ClientWebSocket();
        await client.ConnectAsync(new Uri(address.Replace("http://", "ws://") + "/ws"), CancellationToken.None);
        var connected = await Exchange(client, new { action = "connect", requestId = "1", data = new { apiVersion = 1, clientId = "web-1", token = "user-7@domain-3" } });
        var sessionId = connected.GetProperty("data").GetProperty("sessionId").GetString();
        var unknown = await Exchange(client, new { action = "echo", requestId = "2", sessionId = "no-such-session", data = new { text = "hi" } });
        var echoed = await Exchange(client, new { action = "echo", requestId = "3", sessionId, data = new { text = "hi" } });

        var presence = await eventBus.GetContextAsync().WaitAsync(TimeSpan.FromSeconds(10));
        using var update = await JsonDocument.ParseAsync(presence.Request.InputStream);
        presence.Response.Close();
        await client.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
        await app.StopAsync();

        Assert.Equal("ok", connected.GetProperty("status").GetString());
        Assert.Equal("1", connected.GetProperty("requestId").GetString());
        Assert.Equal("sessionNotFound", unknown.GetProperty("status").GetString());
        Assert.Equal("ok", echoed.GetProperty("status").GetString());
        Assert.Equal("3", echoed.GetProperty("requestId").GetString());
        Assert.Equal("hi from user-7", echoed.GetProperty("data").GetProperty("text").GetString());
        var online = Assert.Single(update.RootElement.EnumerateArray());
        Assert.Equal("domain-3", online.GetProperty("domainId").GetString());
        Assert.Equal("user-7", online.GetProperty("userId").GetString());
        Assert.Equal(sessionId, online.GetProperty("payload").GetProperty("deviceId").GetString());
    }

    private static async Task<JsonElement> Exchange(ClientWebSocket client, object request)
    {
        await client.SendAsync(JsonSerializer.SerializeToUtf8Bytes(request), WebSocketMessageType.Text, true, CancellationToken.None);
        var buffer = new byte[4096];
        var received = await client.ReceiveAsync(buffer, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(10));
        return JsonDocument.Parse(buffer.AsMemory(0, received.Count)).RootElement.Clone();
    }

    /// <summary>The host's authenticator: the connect data's token is "userId@domainId".</summary>
    private sealed class TokenAuthenticator : IWsAuthenticator
    {
        public Task<WsUserInfo> Authenticate(WsRequest request)
        {
            var token = request.ReadData<ConnectData>().Token.Split('@');
            return Task.FromResult(new WsUserInfo { UserId = token[0], DomainId = token[1] });
        }

        private sealed class ConnectData
        {
            public string Token { get; init; }
        }
    }

    private sealed class NoAnonymousTokens : IAnonymousTokenHandler
    {
        public Task ChangeAnonymousName(string domainId, string signInToken, string newName) => Task.CompletedTask;
    }

    private sealed class EchoHandler : IWsRequestHandler
    {
        public Task<WsResponse> Handle(WsRequest request)
        {
            var text = request.ReadData<EchoData>().Text;
            return Task.FromResult(request.CreateResponse(new EchoData { Text = $"{text} from {request.UserSession!.User.UserId}" }));
        }

        private sealed class EchoData
        {
            public string Text { get; init; }
        }
    }
}
