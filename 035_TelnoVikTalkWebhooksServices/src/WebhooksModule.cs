/*
 * Registers the webhook storage with the dependency container: a Mongo class map for Webhook, then
 * the repository, the cache and the client event sender as singletons. It also adds one closed
 * generic consumer for each of the four webhook event types listed. The DependsOn attribute brings
 * in the Mongo and client common modules first.
 */
using Backyard.Data.MongoDb;
using Backyard.Modules;

using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.MongoDb.Extensions.Extensions;
using TelnoVik.Talk.Messaging.Extensions.Endpoints;
using TelnoVik.Talk.Webhooks.Common.Events;
using TelnoVik.Talk.Webhooks.Configuration;
using TelnoVik.Talk.Webhooks.Consumers;
using TelnoVik.Talk.Webhooks.Models;
using TelnoVik.Talk.Webhooks.Services;

namespace TelnoVik.Talk.Webhooks;

/// <summary>
/// The store and cache of the domains' webhooks, and the consumers that post published webhook events to them.
/// </summary>
[DependsOn(typeof(MongoDbModule), typeof(TalkClientCommonModule))]
public class WebhooksModule : IModule
{
    public void ConfigureDependencies(IServiceCollection dependencies)
    {
        dependencies.TryRegisterMongoMap<Webhook, WebhookMap>();
        // All three are singletons, so WebhooksCache keeps a single repository instance for the
        // life of the container.
        dependencies.AddSingleton<IExtendedRepository<Webhook>, CoreExtendedRepository<Webhook>>()
                    .AddSingleton<IWebhooksCache, WebhooksCache>()
                    .AddSingleton<IWebhookClientEventSender, WebhookClientEventSender>();

        // Each event type needs its own closed WebhookEventConsumer; an event type without a line
        // here gets no consumer from this module.
        dependencies.AddConsumer<WebhookEventConsumer<ArtifactsReadyWebhookEvent>>()
                    .AddConsumer<WebhookEventConsumer<RecordingCompletedWebhookEvent>>()
                    .AddConsumer<WebhookEventConsumer<UserConnectedToRoomWebhookEvent>>()
                    .AddConsumer<WebhookEventConsumer<UserDisconnectedFromRoomWebhookEvent>>();
    }
}
