/*
 * Starts the Talk API client module against a LoopbackHttpServer that answers every request with a
 * fixed room and domain JSON body. It then checks one SIP number check: both the parsed result and
 * the exact HTTP request the client sent. The server records each request, so Assert.Single also
 * proves the call went out exactly once.
 */
using System.Net;
using Backyard.Hosting.Microsoft;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.Client;
using TelnoVik.Talk.Client.Entities.Request;
using TelnoVik.Talk.Client.Extensions;
using Tests.TelnoVikTalkClientCommon;
using Xunit;

namespace Tests.TelnoVikTalkClient;

public class ApiClientTests
{
    [Fact]
    public async Task Sip_number_check_posts_to_the_talk_api_with_the_internal_key_and_caller_address()
    {
        using var server = new LoopbackHttpServer(_ => (200, "{\"roomName\":\"room-5\",\"domainId\":\"domain-5\"}"));
        using var host = new HostBuilder()
                         .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
                             {
                                 ["TalkClient:TalkUrl"] = server.Url,
                                 ["TalkClient:TalkInternalApiKey"] = "internal-key",
                             }))
                         .ConfigureServices((context, services) => services.AddTalkClientSettings(context.Configuration))
                         .UseBackyard<TalkClientModule>()
                         .Build();
        await host.StartAsync();
        var client = host.Services.GetRequiredService<IApiClient>();

        // The IP address passed with the request is expected back as the X-Real-IP header, and the
        // configured TalkInternalApiKey as X-API-Key.
        var response = await client.EnsureSipNumberExist(new EnsureSipNumberExistRequest { SipNumber = "7001", PinCode = "1234" }, IPAddress.Parse("127.0.0.9"));

        var found = response.EnsureResponse("check sip number");
        Assert.Equal(("room-5", "domain-5"), (found!.RoomName, found.DomainId));
        var request = Assert.Single(server.Requests);
        Assert.Equal("/api/dial/incoming/validate", request.PathAndQuery);
        Assert.Equal("internal-key", request.Headers["X-API-Key"]);
        Assert.Equal("127.0.0.9", request.Headers["X-Real-IP"]);
        // The body is checked for a camelCase sipNumber property.
        Assert.Contains("\"sipNumber\":\"7001\"", request.Body);
        await host.StopAsync();
    }
}
