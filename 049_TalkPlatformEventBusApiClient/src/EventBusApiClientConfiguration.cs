/*
 * Adds an optional WebSocket URI to the shared Talk client configuration. A null or empty apiKey
 * selects Anonymous auth and any other key selects ApiKey. useCertificateValidation is inverted
 * into the base class's ignoreCertificateValidation, so the default false passes true.
 */
using System;
using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.Client.Common.Configuration;

namespace Talk.Platform.EventBus.Api.Client
{
    /// <summary>
    /// Configuration for EventBusApiClient
    /// </summary>
    public class EventBusApiClientConfiguration : TalkApiClientConfiguration
    {
        public EventBusApiClientConfiguration(
            Uri url,
            string? apiKey,
            TimeSpan? timeout,
            Uri? webSocketUri = null,
            bool useCertificateValidation = false)
            : base(url, apiKey, string.IsNullOrEmpty(apiKey) ? AuthTokenType.Anonymous : AuthTokenType.ApiKey, timeout, ignoreCertificateValidation: !useCertificateValidation)
        {
            // When this is null, Subscribe throws.
            WebSocketUri = webSocketUri;
        }

        /// <summary>
        /// WebSocket URI for real-time subscriptions (ws:// or wss://)
        /// </summary>
        public Uri? WebSocketUri { get; }
    }
}
