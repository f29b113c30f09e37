/*
 * Starts a host with the registration service API module, pointed through configuration at a
 * LoopbackHttpServer that answers by path and query. It drives three client calls in turn. First,
 * adapter registration with the internal API key. Second, a user lookup by inner phone using a
 * debug config. Third, a status query whose 404 answer is mapped into the response's error fields.
 * The server records requests in the order they arrive, so Requests[0], [1] and [2] belong to
 * these three calls.
 */
using System.Net;
using Backyard.Hosting.Microsoft;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.Telephony.RegistrationService.Api.Client;
using TelnoVik.Talk.Telephony.RegistrationService.Api.Extensions;
using TelnoVik.Talk.Telephony.RegistrationService.Host.Domain;
using Tests.TelnoVikTalkClientCommon;
using Xunit;

namespace Tests.TelnoVikTalkTelephonyRegistratio;

public class RegistrationServiceApiClientTests
{
    [Fact]
    public async Task Client_registers_the_adapter_finds_a_user_and_maps_an_error_answer()
    {
        // Every path and query not listed falls through to a 404 answer carrying an errorCode and
        // an errorMessage.
        using var registrationService = new LoopbackHttpServer(request => request.PathAndQuery switch
        {
            "/api/telephony/servers/registration" => (200, "{}"),
            "/api/telephony/abonent?innerPhone=1234" => (200, "{\"found\":true,\"user\":{\"key\":\"user-key\"}}"),
            _ => (404, "{\"errorCode\":\"CallNotFound\",\"errorMessage\":\"нет звонка\"}"),
        });
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["RegistrationServiceClient:Url"] = registrationService.Url })
            .Build();
        using var host = new HostBuilder()
            .ConfigureServices(services => services.AddRegistrationServiceApiClientSettings(configuration))
            .UseBackyard<RegistrationServiceApiModule>()
            .Build();
        await host.StartAsync();
        var factory = host.Services.GetRequiredService<IRegistrationServiceApiClientFactory>();

        var registered = await factory.CreateWithInternalApiKey("internal-key")
                                      .RegisterSipAdapter(new RegisterSipAdapterRequest { ExternalId = "adapter-1", EndPoint = "127.0.0.1:5060", StressLevel = 0.5 });
        Assert.True(registered.IsSuccessful);
        var registration = registrationService.Requests[0];
        Assert.Equal("POST", registration.Method);
        // The key given to CreateWithInternalApiKey arrives in the X-API-Key header.
        Assert.Equal("internal-key", registration.Headers["X-API-Key"]);
        Assert.Contains("\"externalId\":\"adapter-1\"", registration.Body);

        // A debug config strips its prefix from the dialled number before the lookup.
        var client = factory.Create("call-key", new SipCallDebugConfig { SipNumberPrefix = "99", StaticRoomName = "debug-room" });
        // With prefix "99", the number "991234" becomes "1234". That is the only lookup the server
        // answers with 200.
        var found = await client.FindUserByInnerPhone("991234");
        Assert.True(found.Response!.Found);
        Assert.Equal("user-key", found.Response.User.Key);
        // The key passed to Create is sent in the X-Auth-Token header.
        Assert.Equal("call-key", registrationService.Requests[1].Headers["X-Auth-Token"]);

        var statuses = await client.GetStatuses(["a", "b"]);
        // Each id becomes its own talkSipCallId parameter. This path has no route, so the server
        // answers 404.
        Assert.Equal("/api/telephony/calls/sip/statuses?talkSipCallId=a&talkSipCallId=b", registrationService.Requests[2].PathAndQuery);
        Assert.False(statuses.IsSuccessful);
        Assert.Equal(HttpStatusCode.NotFound, statuses.StatusCode);
        // The errorCode from the 404 body is parsed into the response's Error.
        Assert.Equal("CallNotFound", statuses.Error!.ErrorCode);
        await host.StopAsync();
    }
}
