/*
 * Builds ExternalPortalClient instances from PortalServiceConfiguration, sharing one optional ILog
 * and the ValdavoUri address. Each call creates a new client and nothing is cached.
 */
using Portal.Client.External;
using Portal.Common;
using TelnoVik.Talk.GarroRia.Configuration;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Talk.GarroRia;

internal class PortalClientFactory : IPortalClientFactory
{
    private readonly ILog? _vostokLog;
    private readonly PortalServiceConfiguration _portalServiceConfiguration;

    public PortalClientFactory(PortalServiceConfiguration portalServiceConfiguration, ILog? vostokLog)
    {
        _portalServiceConfiguration = portalServiceConfiguration;
        _vostokLog = vostokLog;
    }

    /// <summary>
    /// Authenticates with the API key alone, with no user login.
    /// </summary>
    public IPortalClient CreateServiceClient()
    {
        return new ExternalPortalClient(new PortalCredentials(_portalServiceConfiguration.PortalApiKey),
                                        _vostokLog,
                                        _portalServiceConfiguration.ValdavoUri);
    }

    /// <summary>
    /// Adds the configured service user's login and password to the API key;
    /// PortalRequisitesService uses this variant for all its lookups.
    /// </summary>
    public IPortalClient CreateClientWithServiceUser()
    {
        return new ExternalPortalClient(new PortalCredentials(_portalServiceConfiguration.PortalApiKey,
                                                              _portalServiceConfiguration.PortalUserLogin,
                                                              _portalServiceConfiguration.PortalUserPassword),
                                        _vostokLog,
                                        _portalServiceConfiguration.ValdavoUri);
    }
}
