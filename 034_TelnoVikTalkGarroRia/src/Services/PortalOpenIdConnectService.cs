/*
 * Gets an access token for a portal user through a trusted token request. A JWT is built with the
 * user as subject and the configured client id as issuer, and signed RS256 with the configured
 * certificate. It is sent with the requested scope through the identity client, and the access
 * token from a successful response is returned. A user_not_found error yields null plus a warning;
 * every other failure is left to EnsureSuccess.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using Portal.OpenIdConnect.Client;
using Portal.OpenIdConnect.Client.Results;
using TelnoVik.Talk.GarroRia.Configuration;
using TelnoVik.Talk.GarroRia.Extensions;

namespace TelnoVik.Talk.GarroRia.Services;

public class PortalOpenIdConnectService : IPortalOpenIdConnectService
{
    public PortalOpenIdConnectService(PortalOpenIdConnectConfiguration configuration,
                                      IPortalIdentityClientFactory identityClientFactory,
                                      ILogger<PortalOpenIdConnectService> logger)
    {
        _configuration = configuration;
        _identityClientFactory = identityClientFactory;
        _logger = logger;
    }

    public async Task<string?> GetAccessToken(string portalUserId, string scope)
    {
        // The certificate is decoded from configuration on each call, and no expiry is passed, so
        // the token lifetime is left to the JWT handler's defaults.
        var jwt = CreateJwt(_configuration.ClientId, _configuration.GetRsaCertificate(), portalUserId);
        var request = new TrustedTokenRequest
            {
                Scope = scope,
                Token = jwt
            };
        var identityClient = _identityClientFactory.CreateIdentityClient();
        var identityResult = await identityClient.RequestTokenAsync(request);
        if (!identityResult.IsSuccessful())
        {
            if (identityResult.ServiceError?.ErrorStatus == "user_not_found")
            {
                _logger.LogWarning("Портальный пользователь {portalUserId} не найден на сервере идентификации", portalUserId);
                return null;
            }
        }

        // Failures other than user_not_found also reach this line; the Response dereference below
        // relies on this call having let the result through.
        identityResult.EnsureSuccess();
        return identityResult.Response!.AccessToken;
    }

    private static string CreateJwt(string issuer, X509Certificate2 cert, string sub, DateTime? expires = null)
    {
        // jti gets a fresh GUID on each call, so no two tokens share an identifier.
        var claims = new[]
            {
                new Claim("jti", Guid.NewGuid().ToString()),
                new Claim("sub", sub)
            };

        var descriptor = new SecurityTokenDescriptor
            {
                SigningCredentials = new SigningCredentials(new X509SecurityKey(cert), Algorithm),
                Issuer = issuer,
                Expires = expires,
                Subject = new ClaimsIdentity(claims)
            };
        var tokenHandler = new JwtSecurityTokenHandler();
        return tokenHandler.CreateEncodedJwt(descriptor);
    }

    private const string Algorithm = "RS256";

    private readonly PortalOpenIdConnectConfiguration _configuration;
    private readonly IPortalIdentityClientFactory _identityClientFactory;
    private readonly ILogger<PortalOpenIdConnectService> _logger;
}
