/*
 * Authentication provider that holds a fixed API key and session id, both required and returned
 * unchanged on every call.
 */
using System;

namespace Portal.Common
{
    public class SessionAuthenticationProvider : IAuthenticationProvider
    {
        private readonly string apiKey;
        private readonly string sessionId;

        public SessionAuthenticationProvider(string apiKey, string sessionId)
        {
            // An empty string is rejected like null, with ArgumentNullException in both cases.
            if (string.IsNullOrEmpty(apiKey))
                throw new ArgumentNullException(nameof(apiKey));
            if (string.IsNullOrEmpty(sessionId))
                throw new ArgumentNullException(nameof(sessionId));
            
            this.apiKey = apiKey;
            this.sessionId = sessionId;
        }

        public AuthenticationProviderType Type => AuthenticationProviderType.WithSessionId;

        public string GetApiKey()
        {
            return apiKey;
        }

        public string GetSessionId()
        {
            return sessionId;
        }
    }
}
