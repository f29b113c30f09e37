using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.Users.Services;
using TelnoVik.Talk.SignInTokens;
using TelnoVik.Talk.WebSockets.Data;

namespace TelnoVik.Talk.WebSockets.Authorization;

/// <summary>
/// The default authenticator: the request names a domain and a sign-in token of it. An anonymous
/// (or guest) token gives an anonymous session under the token's name; a user's token gives a
/// session of that user while the user is active.
/// </summary>
public class SignInTokenWsAuthenticator : IWsAuthenticator
{
    public SignInTokenWsAuthenticator(ISignInTokenService signInTokens, IUsersService users)
    {
        _signInTokens = signInTokens;
        _users = users;
    }

    public async Task<WsUserInfo> Authenticate(WsRequest request)
    {
        var data = request.ReadData<WsAuthenticateRequestData>();
        if (string.IsNullOrEmpty(data.DomainId) || string.IsNullOrEmpty(data.Token))
            throw new UnauthenticatedAccessException("Не указан токен входа");

        var token = await _signInTokens.GetToken(data.DomainId, data.Token)
                    ?? throw new UnauthenticatedAccessException("Токен входа не найден или истёк");

        if (token.IsAnonymous)
            return new WsUserInfo
            {
                IsAnonymous = true,
                DomainId = token.DomainId,
                AnonymousId = token.AnonymousInfo!.AnonymousId,
                AnonymousName = token.AnonymousInfo.Name,
                SignInToken = token.Key,
            };

        var user = await _users.GetById(token.CreatedBy.Id);
        if (user == null || user.Inactive())
            throw new UnauthenticatedAccessException("Пользователь токена входа не найден или отключён");

        return new WsUserInfo
        {
            DomainId = token.DomainId,
            UserId = user.Id,
            UserKey = user.Key,
            Login = user.Login,
            SignInToken = token.Key,
        };
    }

    private readonly ISignInTokenService _signInTokens;
    private readonly IUsersService _users;
}
