/*
 * Drives the SIP adapter client against a loopback server whose answer depends on the refuse flag.
 * ISipAdapterClientFactory creates the client with the internal API key from configuration. The
 * first call checks the POST path, the X-Auth-Token header, the request body and the status mapped
 * from the JSON reply. After refuse is set, the second call checks that a 403 with an error body
 * becomes an unsuccessful result carrying the status code and the error code.
 */
using System.Net;
using Backyard.Hosting.Microsoft;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.SipAdapter.Client;
using TelnoVik.Talk.SipAdapter.Client.Entities.Request;
using TelnoVik.Talk.SipAdapter.Client.Entities.Response;
using TelnoVik.Talk.SipAdapter.Client.Extensions;
using Tests.TelnoVikTalkClientCommon;
using Xunit;

namespace Tests.TelnoVikTalkSipAdapterClient;

public class SipAdapterClientTests
{
    [Fact]
    public async Task Client_posts_an_outgoing_call_with_the_internal_key_and_maps_the_answers()
    {
        // The server callback captures this flag and reads it on every request, so setting it
        // later changes the answer without starting a new server.
        var refuse = false;
        using var sipAdapter = new LoopbackHttpServer(_ => refuse
                                                              ? (403, "{\"errorCode\":\"Forbidden\",\"errorMessage\":\"bad key\"}")
                                                              : (200, "{\"status\":1}"));
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["TalkClient:TalkInternalApiKey"] = "internal-key" })
            .Build();
        using var host = new HostBuilder()
            .ConfigureServices(services => services.AddSipAdapterClientSettings(configuration))
            .UseBackyard<SipAdapterClientModule>()
            .Build();
        // The host is started so the module's services are ready before the factory is resolved.
        await host.StartAsync();
        var client = host.Services.GetRequiredService<ISipAdapterClientFactory>().CreateWithInternalApiKey(sipAdapter.Url);

        var started = await client.CreateOutgoingSipCall(new OutgoingSipCallRequest { RoomName = "room-1", ToNumber = "1234", TalkSipCallId = "call-1" });
        // The status value in the reply body is mapped to OutgoingSipCallStatus.Aborted, which
        // shows the response is parsed rather than only checked for success.
        Assert.Equal(OutgoingSipCallStatus.Aborted, started.Response!.Status);
        var request = Assert.Single(sipAdapter.Requests);
        Assert.Equal("POST", request.Method);
        Assert.Equal("/api/calls/outgoing", request.PathAndQuery);
        Assert.Equal("internal-key", request.Headers["X-Auth-Token"]);
        Assert.Contains("\"toNumber\":\"1234\"", request.Body);

        refuse = true;
        // A 403 does not throw; the failure comes back in the result's IsSuccessful, StatusCode
        // and Error.
        var refused = await client.CreateOutgoingSipCall(new OutgoingSipCallRequest { RoomName = "room-1" });
        Assert.False(refused.IsSuccessful);
        Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);
        Assert.Equal("Forbidden", refused.Error!.ErrorCode);
        await host.StopAsync();
    }
}
