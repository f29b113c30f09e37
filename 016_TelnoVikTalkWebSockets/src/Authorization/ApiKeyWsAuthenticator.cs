using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.UserDomains.Applications;
using TelnoVik.Talk.WebSockets.Data;

namespace TelnoVik.Talk.WebSockets.Authorization;

/// <summary>
/// The authenticator of requests that carry an API key: the key is a domain application's token,
/// and the session belongs to that application's domain. The application's last activity is noted
/// when it is due (at most once an hour).
/// </summary>
public class ApiKeyWsAuthenticator : IWsAuthenticator
{
    public ApiKeyWsAuthenticator(IDomainApplicationService applications)
    {
        _applications = applications;
    }

    public async Task<WsUserInfo> Authenticate(WsRequest request)
    {
        var apiKey = request.ReadData<WsAuthenticateRequestData>().ApiKey;
        var application = await _applications.FindDomainApplicationByApiKey(apiKey!);
        if (application == null || application.IsExpired())
            throw new UnauthenticatedAccessException("API-ключ не найден или истёк");

        if (application.IsRequiredUpdateLastActivityDate())
            _applications.UpdateLastActivityDate(application);

        return new WsUserInfo
        {
            DomainId = application.DomainId,
            UserKey = application.Key,
            Login = application.Name,
        };
    }

    private readonly IDomainApplicationService _applications;
}
