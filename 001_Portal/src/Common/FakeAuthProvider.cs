/*
 * Authentication provider that reports the session-id type but returns null for both the API key
 * and the session id.
 */
namespace Portal.Common
{
    internal class FakeAuthProvider : IAuthenticationProvider
    {
        public AuthenticationProviderType Type => AuthenticationProviderType.WithSessionId;

        public string GetApiKey()
        {
            return null;
        }

        public string GetSessionId()
        {
            return null;
        }
    }
}
