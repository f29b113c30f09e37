/*
 * Creates an IdentityClient for the identity service from the configured OpenID Connect client id,
 * secret and service address.
 */
using Portal.OpenIdConnect.Client;
using TelnoVik.Talk.GarroRia.Configuration;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Talk.GarroRia;

internal class PortalIdentityClientFactory : IPortalIdentityClientFactory
{
    private readonly PortalOpenIdConnectConfiguration _configuration;
    private readonly ILog? _vostokLog;

    public PortalIdentityClientFactory(PortalOpenIdConnectConfiguration configuration, ILog? vostokLog)
    {
        _configuration = configuration;
        _vostokLog = vostokLog;
    }

    public IIdentityClient CreateIdentityClient()
    {
        var clientCredentials = new ClientCredentials
            {
                ClientId = _configuration.ClientId,
                ClientSecret = _configuration.ClientSecret
            };
        // A new client is built on every call, and new Uri throws UriFormatException when
        // IdentityServiceUri is not an absolute URI.
        return new IdentityClient(_vostokLog, clientCredentials, new Uri(_configuration.IdentityServiceUri));
    }
}
