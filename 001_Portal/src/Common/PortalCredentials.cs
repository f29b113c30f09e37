/*
 * Carries the API key plus optional login and password; PortalClientCore uses login and password
 * only when both are non-empty, and otherwise the API key.
 */
using JetBrains.Annotations;

namespace Portal.Common
{
    public class PortalCredentials
    {
        public PortalCredentials([NotNull] string apiKey, string login = null, string password = null)
        {
            ApiKey = apiKey;
            Login = login;
            Password = password;
        }

        public string ApiKey { get; }
        public string Login { get; }
        public string Password { get; }
    }
}
