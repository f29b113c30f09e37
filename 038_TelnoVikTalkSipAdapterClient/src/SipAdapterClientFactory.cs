using TelnoVik.Talk.Client.Common;

namespace TelnoVik.Talk.SipAdapter.Client;

/// <summary>
/// The configuration instance is shared by every client this factory creates.
/// </summary>
public class SipAdapterClientFactory(
    ITalkApiSender sender,
    Configuration.SipAdapterClientConfiguration sipAdapterClientConfiguration) : ISipAdapterClientFactory
{
    /// <summary>
    /// The caller supplies the key, which is sent as an X-Auth-Token header, the one the SIP adapter checks.
    /// </summary>
    public ISipAdapterClient Create(string url, string apiKey) =>
        new SipAdapterClient(sender, sipAdapterClientConfiguration, url, apiKey, AuthTokenType.AuthToken);

    /// <summary>
    /// Uses the internal key taken from configuration and sends it as an X-Auth-Token header.
    /// </summary>
    public ISipAdapterClient CreateWithInternalApiKey(string url) =>
        new SipAdapterClient(sender, sipAdapterClientConfiguration, url, sipAdapterClientConfiguration.TalkInternalApiKey, AuthTokenType.AuthToken);
}
