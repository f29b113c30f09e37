namespace TelnoVik.Talk.Webhooks.Configuration;

/// <summary>
/// Settings of the webhook delivery (section "WebhookIntegration"): the key the stored custom header values are
/// encrypted with.
/// </summary>
public class WebhookIntegrationConfiguration
{
    public string EncryptionHeadersKey { get; init; }
}
