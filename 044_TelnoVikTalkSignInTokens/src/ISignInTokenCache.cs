/*
 * Caches SignInToken by domain id plus key; AddToken reads both from the token, while GetToken and
 * RemoveToken take them explicitly.
 */
using System.Threading;

namespace TelnoVik.Talk.SignInTokens
{
    public interface ISignInTokenCache
    {
        ValueTask AddToken(SignInToken signInToken, CancellationToken token = default);
        ValueTask<SignInToken?> GetToken(string domainId, string key, CancellationToken token = default);
        ValueTask RemoveToken(string domainId, string key, CancellationToken token = default);
    }
}
