using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Webhooks.Common.Events;

namespace TelnoVik.Talk.Webhooks.Services;

/// <summary>
/// Decides whether an event is worth publishing: the domain has the webhooks feature on and one of its hooks takes
/// this kind of event.
/// </summary>
public abstract class WebhooksSenderBase
{
    protected WebhooksSenderBase(IDomainsCache domainsCache, IWebhooksCache webhooksCache)
    {
        _domainsCache = domainsCache;
        _webhooksCache = webhooksCache;
    }

    protected async Task<bool> NeedToSendEvent(WebhookEventBase @event)
    {
        if (string.IsNullOrEmpty(@event.DomainId))
            return false;

        UserDomain domain;
        try
        {
            domain = await _domainsCache.Get(@event.DomainId);
        }
        catch (Exception)
        {
            // DomainsCache.Get throws for a domain that is no longer stored (through the cache, which hands on only the
            // message): such a domain takes no events, and a batch goes on with the others.
            return false;
        }

        var webhooksFeature = domain?.Features?.Webhooks;
        if (webhooksFeature == null || !webhooksFeature.Available || !webhooksFeature.Enabled)
            return false;

        var webhooks = await _webhooksCache.GetDomainWebhooks(@event.DomainId);
        return webhooks.Any(webhook => webhook.EventTypes?.Contains(@event.EventType) == true);
    }

    private readonly IDomainsCache _domainsCache;
    private readonly IWebhooksCache _webhooksCache;
}
