/*
 * Produces authorization headers in one of two ways: directly, with an invalidate switch, or from
 * the current headers plus an exception raised by a request. Also reports whether
 * pre-authentication is supported.
 */
using KE.API.Auth.Common;

namespace KE.API.Auth.Authenticators
{
    public interface IAuthenticator
    {
        AuthorizationHeader[] Authenticate(bool invalidate);
        AuthorizationHeader[] Authenticate(AuthorizationHeader[] currentAuthorizationHeaders, System.Exception exception);

        bool SupportsPreAuthentication { get; }
    }
}
