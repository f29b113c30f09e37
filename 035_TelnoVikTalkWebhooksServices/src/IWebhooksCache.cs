using TelnoVik.Talk.Webhooks.Models;

namespace TelnoVik.Talk.Webhooks.Services;

/// <summary>
/// The webhooks of a domain, read from the store and kept for a short while.
/// </summary>
public interface IWebhooksCache
{
    Task<Webhook[]> GetDomainWebhooks(string domainId);
}
