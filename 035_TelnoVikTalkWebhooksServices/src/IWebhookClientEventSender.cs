/*
 * Declares the contract for delivering a webhook event and reporting whether delivery succeeded.
 */
using TelnoVik.Talk.Webhooks.Common.Events;
using TelnoVik.Talk.Webhooks.Models;

namespace TelnoVik.Talk.Webhooks.Services;

public interface IWebhookClientEventSender
{
    Task<bool> Send(Webhook webhook, WebhookEventBase webhookEventBase);
}
