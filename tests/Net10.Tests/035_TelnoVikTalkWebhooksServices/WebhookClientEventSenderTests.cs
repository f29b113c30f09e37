/*
 * Tests the webhook event sender as it is resolved from a Backyard host. The first test stores a
 * custom header value encrypted with Key, sends an ArtifactsReadyWebhookEvent to a loopback
 * server, and checks the method, path, decrypted header and JSON body the server received.
 * StartHost puts the same Key into WebhookIntegrationConfiguration, which is how the sender can
 * turn the encrypted value back into plain text. The second test shows that a relative hook URL
 * makes Send return false.
 */
using Backyard.Hosting.Microsoft;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Webhooks.Common.Events;
using TelnoVik.Talk.Webhooks.Configuration;
using TelnoVik.Talk.Webhooks.Models;
using TelnoVik.Talk.Webhooks.Services;
using Tests.TelnoVikTalkClientCommon;
using Xunit;

namespace Tests.TelnoVikTalkWebhooksServices;

public class WebhookClientEventSenderTests
{
    private const string Key = "MDEyMzQ1Njc4OWFiY2RlZg=="; // 16 bytes

    /// <summary>
    /// The host is built but never started, because the tests only resolve the sender from its
    /// service provider; each test disposes the host with using.
    /// </summary>
    private static IHost StartHost() =>
        new HostBuilder()
            .UseBackyard<TalkClientCommonModule>()
            .ConfigureServices(services => services.AddSingleton(new WebhookIntegrationConfiguration { EncryptionHeadersKey = Key })
                                                   .AddSingleton<IWebhookClientEventSender, WebhookClientEventSender>())
            .Build();

    [Fact]
    public async Task Event_is_posted_to_the_hook_with_its_decrypted_custom_headers()
    {
        using var server = new LoopbackHttpServer(_ => (200, ""));
        using var host = StartHost();
        var sender = host.Services.GetRequiredService<IWebhookClientEventSender>();
        var webhook = new Webhook
        {
            DomainId = "domain-1",
            Url = server.Url + "hooks/talk",
            CustomHeaders = new Dictionary<string, string> { ["X-Customer-Secret"] = HidingSecrete.EncryptStringToBytes(Key, "s3cret") },
        };

        var sent = await sender.Send(webhook, new ArtifactsReadyWebhookEvent { DomainId = "domain-1", ConferenceKey = "conf-7" });

        Assert.True(sent);
        // Assert.Single also shows that the sender made one request and did not retry after the
        // 200 answer.
        var request = Assert.Single(server.Requests);
        Assert.Equal("POST", request.Method);
        Assert.Equal("/hooks/talk", request.PathAndQuery);
        Assert.Equal("s3cret", request.Headers["X-Customer-Secret"]);
        Assert.Contains("\"conferenceKey\":\"conf-7\"", request.Body);
        Assert.Contains("\"eventType\":", request.Body);
    }

    [Fact]
    public async Task A_relative_url_is_refused_without_sending()
    {
        using var host = StartHost();
        var sender = host.Services.GetRequiredService<IWebhookClientEventSender>();

        // No server is started in this test, so the false result is the only outcome it checks.
        Assert.False(await sender.Send(new Webhook { DomainId = "domain-1", Url = "/hooks/talk" },
                                       new ArtifactsReadyWebhookEvent { DomainId = "domain-1" }));
    }
}
