/*
 * Contract returning a session id string for a given Certificate.
 */
using TelnoVik.LIT.Cryptography;

namespace KE.API.Auth.Sid
{
    public interface ISessionIdProvider
    {
        string GetSessionId(Certificate certificate);
    }
}
