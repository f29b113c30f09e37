/*
 * Supplies only an API key for requests, either a fixed string or one read from a delegate on each
 * call, and reports no session id.
 */
using System;

namespace Portal.Common
{
    public class ApiKeyAuthenticationProvider : IAuthenticationProvider
    {
        private readonly Func<string> apiKeyGetter;
        public ApiKeyAuthenticationProvider(string apiKey)
        {
            if (string.IsNullOrEmpty(apiKey))
                throw new ArgumentNullException(nameof(apiKey));

            // Capturing the checked string lets both constructors share the same delegate-based
            // GetApiKey path.
            apiKeyGetter = () => apiKey;
        }
        
        public ApiKeyAuthenticationProvider(Func<string> apiKeyGetter)
        {
            // Only the delegate is checked here; the key it returns is not validated and can
            // differ from call to call.
            this.apiKeyGetter = apiKeyGetter ?? throw new ArgumentNullException(nameof(apiKeyGetter));
        }

        public AuthenticationProviderType Type => AuthenticationProviderType.WithoutSessionId;

        public string GetApiKey()
        {
            return apiKeyGetter();
        }

        public string GetSessionId()
        {
            return null;
        }
    }
}
