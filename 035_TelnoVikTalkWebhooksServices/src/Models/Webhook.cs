namespace TelnoVik.Talk.Webhooks.Models;

/// <summary>
/// A customer's webhook in a domain: where events are posted and the custom headers sent with them
/// (values stored encrypted with the WebhookIntegration key).
/// </summary>
public class Webhook
{
    public string DomainId { get; set; }

    public string Url { get; set; }

    public bool IgnoreSslCertificateErrors { get; set; }

    public Dictionary<string, string>? CustomHeaders { get; set; }
}
