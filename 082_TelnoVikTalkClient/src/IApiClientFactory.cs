/*
 * Builds IApiClient instances: an internal one, or one per API key and optional base URL.
 */
namespace TelnoVik.Talk.Client
{
    public interface IApiClientFactory
    {
        IApiClient CreateInternalClient();
        IApiClient Create(string apiKey, string baseUrl);
        IApiClient Create(string apiKey);
    }
}
