/*
 * Contract for issuing, reading and invalidating sign-in tokens and entry tokens. Reads have
 * nullable results. Revoking, removing a user's tokens and renaming an anonymous user change
 * stored tokens by domain and key, or by user, rather than by passing a token object.
 */
namespace TelnoVik.Talk.SignInTokens
{
    public interface ISignInTokenService
    {
        Task<SignInToken> EmitNew(SignInToken token);
        Task<SignInToken?> GetToken(string domainId, string key);
        Task UpdateToken(SignInToken token);
        Task<EntrySignInToken> EmitEntryToken(EntrySignInToken token);
        Task<EntrySignInToken?> GetEntryToken(string entryKey);
        Task RemoveUserTokens(string domainId, string userId, CancellationToken token = default);
        Task RevokeToken(string domainId, string tokenKey, CancellationToken cancellationToken = default);
        Task ChangeAnonymousName(string domainId, string tokenKey, string newName);
        Task<SignInToken?> GetTokenByOtp(string otp);
    }
}
