using Backyard.Data;

using TelnoVik.Talk.Common.Events;

namespace TelnoVik.Talk.Webhooks.Models;

/// <summary>
/// A customer's webhook in a domain: where events are posted, the kinds of events it takes, and the custom headers
/// sent with them (values stored encrypted with the WebhookIntegration key).
/// </summary>
public class Webhook : IHasPrimaryKey<string>
{
    public string Id { get; set; }

    public string DomainId { get; set; }

    public string Url { get; set; }

    public WebhookEventType[] EventTypes { get; set; }

    public bool IgnoreSslCertificateErrors { get; set; }

    public Dictionary<string, string>? CustomHeaders { get; set; }
}
