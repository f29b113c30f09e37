/*
 * Consumer for webhook events. For each message it reads the domain's webhooks from the cache and
 * keeps those whose EventTypes include the message's event type. It sends to them one after
 * another, logging a warning for each failed send and going on. The log properties and the error
 * text carry the domain id and the event id.
 */
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Messaging.Extensions.Services;
using TelnoVik.Talk.Webhooks.Common.Events;
using TelnoVik.Talk.Webhooks.Services;

namespace TelnoVik.Talk.Webhooks.Consumers;

/// <summary>
/// Takes a published webhook event off the bus and posts it to every hook of its domain that takes this kind of event.
/// </summary>
public class WebhookEventConsumer<TEvent> : TalkConsumer<TEvent>
    where TEvent : WebhookEventBase
{
    public WebhookEventConsumer(IWebhooksCache webhooksCache, IWebhookClientEventSender sender, ILogger<WebhookEventConsumer<TEvent>> logger)
        : base(logger)
    {
        _webhooksCache = webhooksCache;
        _sender = sender;
    }

    public override async Task ConsumeAsync(TEvent message, CancellationToken token)
    {
        var webhooks = await _webhooksCache.GetDomainWebhooks(message.DomainId);
        // A null EventTypes makes the comparison false, so a webhook with no types set receives
        // nothing.
        foreach (var webhook in webhooks.Where(webhook => webhook.EventTypes?.Contains(message.EventType) == true))
        {
            // Sends are awaited one at a time, so a slow endpoint delays the rest; a false result
            // is only logged and does not stop the loop.
            if (!await _sender.Send(webhook, message))
                Logger.LogWarning("Событие {EventId} не доставлено по webhook {WebhookId}", message.EventId, webhook.Id);
        }
    }

    protected override (string, object)[] GetLogProperties(TEvent message) => [("domainId", message.DomainId), ("webhookEventId", message.EventId)];

    protected override (string, object[]) GetErrorLogInfo(TEvent message, Exception exception) =>
        ("Ошибка отправки события {EventId} по webhooks домена {DomainId}", [message.EventId, message.DomainId]);

    private readonly IWebhooksCache _webhooksCache;
    private readonly IWebhookClientEventSender _sender;
}
