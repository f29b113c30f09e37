/*
 * Contract producing raw token bytes for a given Certificate.
 */
using TelnoVik.LIT.Cryptography;

namespace KE.API.Auth.Token
{
    public interface ITokenProvider
    {
        byte[] GetToken(Certificate certificate);
    }
}
