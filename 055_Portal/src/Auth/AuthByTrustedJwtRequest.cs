/*
 * A mutable wrapper that carries a single token string for trusted JWT sign-in.
 */
namespace Portal.Auth
{
    public class AuthByTrustedJwtRequest
    {
        public AuthByTrustedJwtRequest()
        {
        }

        public string Token { get; set; }
    }
}
