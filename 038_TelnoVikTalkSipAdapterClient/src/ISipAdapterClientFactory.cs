/*
 * Builds clients for a base URL, using either a caller-supplied or configured key.
 */
namespace TelnoVik.Talk.SipAdapter.Client;

public interface ISipAdapterClientFactory
{
    ISipAdapterClient Create(string url, string apiKey);
    ISipAdapterClient CreateWithInternalApiKey(string url);
}
