// Own assembly Portal.OpenIdConnect.Client (client of the portal's identity server), which the first commit does not hold;
// written from its caller (part 034): a trusted-token request to the OAuth token endpoint, sent with the served IdentityModel package.
using IdentityModel.Client;
using Portal.OpenIdConnect.Client.Results;
using Vostok.Logging.Abstractions;

namespace Portal.OpenIdConnect.Client;

public interface IIdentityClient
{
    Task<IdentityResult<TokenResult>> RequestTokenAsync(TrustedTokenRequest request);
}

public class ClientCredentials
{
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
}

/// <summary>Exchanges a JWT signed by the client for an access token of the user named in it.</summary>
public class TrustedTokenRequest
{
    public const string GrantType = "trusted_token";

    public string Scope { get; set; }
    public string Token { get; set; }
}

public class IdentityClient : IIdentityClient
{
    private static readonly HttpClient HttpClient = new();
    private readonly ILog _log;
    private readonly ClientCredentials _credentials;
    private readonly Uri _identityServiceUri;

    public IdentityClient(ILog log, ClientCredentials credentials, Uri identityServiceUri)
    {
        _log = log;
        _credentials = credentials;
        _identityServiceUri = identityServiceUri;
    }

    public async Task<IdentityResult<TokenResult>> RequestTokenAsync(TrustedTokenRequest request)
    {
        var response = await HttpClient.RequestTokenAsync(new TokenRequest
            {
                Address = new Uri(_identityServiceUri, "connect/token").ToString(),
                ClientId = _credentials.ClientId,
                ClientSecret = _credentials.ClientSecret,
                GrantType = TrustedTokenRequest.GrantType,
                Parameters = {{"scope", request.Scope}, {"token", request.Token}},
            });
        if (response.IsError)
        {
            _log?.Warn("Identity server refused the token request: {Error}", response.Error);
            return new IdentityResult<TokenResult>(null, new ServiceError {ErrorStatus = response.Error, Description = response.ErrorDescription});
        }

        return new IdentityResult<TokenResult>(new TokenResult {AccessToken = response.AccessToken, ExpiresIn = response.ExpiresIn}, null);
    }
}
