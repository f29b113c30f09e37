/*
 * Hands out two PortalSessionProvider instances, created lazily and then cached. One uses the
 * portal user login and password from PortalServiceConfiguration; the other uses the
 * ClickHouseUserLogin and password from ClickHouseConfiguration.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.GarroRia.Configuration;

namespace TelnoVik.Talk.GarroRia.Services;

public class PortalSessionProviderFactory : IPortalSessionProviderFactory
{
    public PortalSessionProviderFactory(IPortalClientFactory portalClientFactory, ILogger<PortalSessionProvider> logger, PortalServiceConfiguration portalServiceConfiguration, ClickHouseConfiguration clickHouseConfiguration)
    {
        _portalClientFactory = portalClientFactory;
        _logger = logger;
        // Each Create method returns the same provider on every call, so all callers share one
        // session per user. A provider, and its lazy login setup, is built only on the first
        // request for it.
        _portalUserProvider = new Lazy<IPortalSessionProvider>(() => CreateInternal(portalServiceConfiguration.PortalUserLogin, portalServiceConfiguration.PortalUserPassword));
        _clickhouseUserProvider = new Lazy<IPortalSessionProvider>(() => CreateInternal(clickHouseConfiguration.ClickHouseUserLogin, clickHouseConfiguration.ClickHouseUserPassword));
    }

    public IPortalSessionProvider CreateForPortalUser()
    {
        return _portalUserProvider.Value;
    }

    public IPortalSessionProvider CreateForClickhouseUser()
    {
        return _clickhouseUserProvider.Value;
    }

    private IPortalSessionProvider CreateInternal(string login, string password)
    {
        return new PortalSessionProvider(_portalClientFactory, _logger, login, password);
    }

    private readonly IPortalClientFactory _portalClientFactory;
    private readonly ILogger<PortalSessionProvider> _logger;
    private readonly Lazy<IPortalSessionProvider> _portalUserProvider;
    private readonly Lazy<IPortalSessionProvider> _clickhouseUserProvider;
}
