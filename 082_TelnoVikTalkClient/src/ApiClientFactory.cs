/*
 * Builds ApiClient instances over one shared sender: the internal client from the injected
 * settings, or ad hoc clients from a caller's API key and URL. Each call constructs a new client,
 * and nothing is cached.
 */
using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.Client.Common.Configuration;

namespace TelnoVik.Talk.Client
{
    public class ApiClientFactory : IApiClientFactory
    {
        public ApiClientFactory(ITalkApiSender sender,
                                TalkClientConfiguration internalConfiguration)
        {
            _sender = sender;
            _internalConfiguration = internalConfiguration;
        }

        public IApiClient CreateInternalClient()
        {
            return new ApiClient(_sender, _internalConfiguration);
        }

        public IApiClient Create(string apiKey, string baseUrl)
        {
            return new ApiClient(_sender, new TalkClientConfiguration {TalkInternalApiKey = apiKey, TalkUrl = baseUrl});
        }

        /// <summary>
        /// Keeps the internal Talk URL but swaps in the given key.
        /// </summary>
        public IApiClient Create(string apiKey) => Create(apiKey, _internalConfiguration.TalkUrl);

        private readonly ITalkApiSender _sender;
        private readonly TalkClientConfiguration _internalConfiguration;
    }
}
