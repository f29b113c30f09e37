/*
 * Reply with the Sid and refresh token that the auth code resolves to.
 */
using Portal.Auth;

namespace Portal.Auth
{
    public class ResolveAuthCodeResponse
    {
        public string Sid { get; set; }
        public string RefreshToken { get; set; }
    }
}
