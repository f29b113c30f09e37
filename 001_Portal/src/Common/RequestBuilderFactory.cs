/*
 * Starts requests that accept JSON and carry the provider's API key header, optionally adding a
 * session id as an "auth.sid" Authorization header. The session id comes either from the caller
 * with a fallback to the provider, or from the caller alone.
 */
using Portal.ClientEx.Common.ClusterClient;

namespace Portal.Common
{
    internal class RequestBuilderFactory
    {
        private readonly IAuthenticationProvider authProvider;

        public RequestBuilderFactory(IAuthenticationProvider authProvider)
        {
            this.authProvider = authProvider;
        }

        public RequestBuilder CreateRequestBuilderWithSessionId(
            string method, string uri, string sessionId = null)
        {
            var builder = CreateRequestBuilderWithoutSessionId(method, uri);
            // A passed id wins over the provider's, and only null falls back. Passing an empty
            // string therefore sends no Authorization header even when the provider has a session.
            sessionId = GetSessionId(sessionId);
            if (!string.IsNullOrEmpty(sessionId))
            {
                builder.AppendHeader("Authorization", $"auth.sid {sessionId}");
            }

            return builder;
        }

        public RequestBuilder CreateRequestBuilderWithoutSessionId(string method, string uri)
        {
            // Read on each request, so a delegate-backed provider can change the key between
            // requests; a null or empty key leaves the header out.
            var apiKey = authProvider.GetApiKey();
            
            return CustomRequestBuilder(method, uri).SetHeaderIfNotNullOrEmpty("X-Kontur-Apikey", apiKey);
        }

        public RequestBuilder CreateRequestBuilderWithGivenSessionId(string method, string path, string givenSessionId)
        {
            // Unlike CreateRequestBuilderWithSessionId, this never consults the provider's session
            // id.
            var builder = CreateRequestBuilderWithoutSessionId(method, path);
            if (!string.IsNullOrEmpty(givenSessionId))
            { 
                builder.AppendHeader("Authorization", $"auth.sid {givenSessionId}");
            }

            return builder;
        }

        private static RequestBuilder CustomRequestBuilder(string method, string path)
        {
            return RequestBuilder.StartNew(method, path)
                .AppendAcceptHeader(ContentTypeNames.Json);
        }

        private string GetSessionId(string givenSessionId)
        {
            return givenSessionId ?? authProvider.GetSessionId();
        }
    }
}
