/*
 * Carries the auth code to exchange for session values.
 */
namespace Portal.Auth
{
    public class ResolveAuthCodeRequest
    {
        public string Code { get; set; }
    }
}
