/*
 * Sign-in scheme for EWS: Basic uses a password, OAuth2 uses a client.
 */
namespace TelnoVik.Talk.UserDomains.Configuration.Calendar
{
    public enum EwsAuthenticateType
    {
        Basic = 0,
        OAuth2 = 1
    }
}
