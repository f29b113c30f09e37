/*
 * Runs the whole webhooks module against the Mongo fixture and a RabbitMQ bus. The test stores a
 * hook for one domain that takes only ArtifactsReady, publishes a user-connected event and then an
 * artifacts-ready event on the bus, and expects only the second body at the loopback HTTP server.
 * The TaskCompletionSource lets the test wait for the first delivery. A short pause after it
 * leaves time for a wrongly routed event to arrive before the request count is checked.
 */
using Backyard.Hosting.Microsoft;
using Backyard.Messaging;
using MassTransit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.Common.Events;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.DistributedCache.Extensions;
using TelnoVik.Talk.Messaging.Extensions.Extensions;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Webhooks;
using TelnoVik.Talk.Webhooks.Common.Events;
using TelnoVik.Talk.Webhooks.Extensions;
using TelnoVik.Talk.Webhooks.Models;
using Tests.TelnoVikTalkClientCommon;
using Tests.TelnoVikTalkMongoDbExtensions;
using Xunit;

namespace Tests.TelnoVikTalkWebhooksServices;

// Needs RabbitMQ on loopback (.ci/run starts it); TALK_TEST_RABBITMQ gives another bus address.
public class WebhooksModuleTests : IClassFixture<MongoServerFixture>
{
    private static readonly string BusAddress = Environment.GetEnvironmentVariable("TALK_TEST_RABBITMQ") ?? "amqp://127.0.0.1:5672/";
    private readonly MongoServerFixture _mongo;

    public WebhooksModuleTests(MongoServerFixture mongo) => _mongo = mongo;

    [Fact]
    public async Task A_published_event_is_posted_only_to_hooks_taking_its_type()
    {
        // RunContinuationsAsynchronously keeps the awaiting test from resuming on the server's
        // request thread when TrySetResult runs there.
        var delivered = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        using var server = new LoopbackHttpServer(request =>
        {
            // TrySetResult ignores any later request instead of throwing inside the server
            // callback, which leaves a second delivery for the Assert.Single count below to catch.
            delivered.TrySetResult(request.Body);
            return (200, "");
        });
        // The in-memory settings give the Mongo, webhook key and bus connection. WaitUntilStarted
        // makes the host start wait for MassTransit, so events are not published before the bus is
        // up.
        using var host = new HostBuilder()
            .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
            {
                ["MongoDb:CommonConnectionString"] = _mongo.ConnectionString,
                ["WebhookIntegration:EncryptionHeadersKey"] = "MDEyMzQ1Njc4OWFiY2RlZg==",
                ["MassTransit:BusAddress"] = BusAddress,
                ["MassTransit:Username"] = "guest",
                ["MassTransit:Password"] = "guest",
            }))
            .ConfigureServices((context, services) => services
                .AddMongoDbContext(context.Configuration)
                .AddWebhookIntegrationSettings(context.Configuration)
                .AddKeyedMemoryCache(context.Configuration, "common")
                .AddSingleton<ITalkInMemoryCache>(sp => sp.GetRequiredKeyedService<ITalkInMemoryCache>("common"))
                .AddMessaging(context.Configuration.GetMessagingSettings())
                .Configure<MassTransitHostOptions>(o => o.WaitUntilStarted = true))
            .UseBackyard<WebhooksModule>()
            .Build();
        using var startTimeout = new CancellationTokenSource(TimeSpan.FromSeconds(60));
        // The 60-second token bounds the start when the broker never answers, because StartAsync
        // waits for the bus.
        await host.StartAsync(startTimeout.Token);
        try
        {
            // A fresh domain id per run keeps hooks stored by earlier runs in the same database
            // from matching these events.
            var domainId = Guid.NewGuid().ToString("N");
            await host.Services.GetRequiredService<IExtendedRepository<Webhook>>().AddAsync(new Webhook
            {
                DomainId = domainId,
                Url = server.Url + "hooks",
                EventTypes = [WebhookEventType.ArtifactsReady],
            });
            var sender = host.Services.GetRequiredService<IMessageSender>();

            // This event type is not taken by the hook. It is published first, so if it were
            // posted the server would hold two requests.
            await sender.PublishEventAsync(new UserConnectedToRoomWebhookEvent { DomainId = domainId, RoomName = "room-1" });
            await sender.PublishEventAsync(new ArtifactsReadyWebhookEvent { DomainId = domainId, ConferenceKey = "conf-1" });

            // Waits at most 30 seconds for the first delivery and fails with a timeout instead of
            // hanging.
            Assert.Contains("\"conferenceKey\":\"conf-1\"", await delivered.Task.WaitAsync(TimeSpan.FromSeconds(30)));
            // This grace period lets a stray second delivery arrive before Assert.Single checks
            // the count.
            await Task.Delay(TimeSpan.FromSeconds(2));
            Assert.Single(server.Requests);
        }
        finally
        {
            // The host is stopped in finally, so the bus connection closes even when an assertion
            // fails.
            await host.StopAsync();
        }
    }
}
