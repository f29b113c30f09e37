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
    /// The caller supplies the key, which is sent as a Site token.
    /// </summary>
    public ISipAdapterClient Create(string url, string apiKey) =>
        new SipAdapterClient(sender, sipAdapterClientConfiguration, url, apiKey, AuthTokenType.Site);

    /// <summary>
    /// Uses the internal key taken from configuration and sends it as an Authorization token.
    /// </summary>
    public ISipAdapterClient CreateWithInternalApiKey(string url) =>
        new SipAdapterClient(sender, sipAdapterClientConfiguration, url, sipAdapterClientConfiguration.TalkInternalApiKey, AuthTokenType.Authorization);
}
