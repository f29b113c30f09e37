/*
 * Exposes one shared factory instance that creates abonents API clients. The base class gets a
 * JSON serializer and a delegate that builds an AbonentsApiClient with a one-minute timeout.
 * CreateInternalClient passes no base URL and CreateExternalClient passes the caller's, while
 * GetBaseUrl reads the service address from cluster configuration.
 */
using System;
using JetBrains.Annotations;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using Vostok.ClusterConfig.Client;
using Vostok.ClusterConfig.Client.Abstractions;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.AbonentsApi.Client;

[PublicAPI]
public class AbonentsApiClientFactory : ApiClientFactoryBase<IAbonentsApiClient>, IAbonentsApiClientFactory
{
    /// <summary>
    /// Private, so Instance is the only factory. The lambda reads requestTimeout each time it
    /// builds a client.
    /// </summary>
    private AbonentsApiClientFactory()
        : base(new JsonBodySerializer(), (f, s) => new AbonentsApiClient(f, s, requestTimeout))
    {
    }

    public IAbonentsApiClient CreateInternalClient(Guid authToken, ILog? log = default)
    {
        return Create(default, authToken, log);
    }
    
    public IAbonentsApiClient CreateExternalClient(string baseUrl, Guid authToken, ILog? log = default)
    {
        return Create(baseUrl, authToken, log);
    }

    protected override string ServiceName => "Billy.Abonents.AbonentsApi";

    protected override string? GetBaseUrl()
    {
        var managementClusterNodes = ClusterConfigClient.Default.Get(new ClusterConfigPath("topology/abonents.api"));
        // Returns null when the path or its child is absent; SingleOrDefault throws when the path
        // has more than one child.
        return managementClusterNodes?.Children.SingleOrDefault()?.Value;
    }

    private static readonly TimeSpan requestTimeout = TimeSpan.FromMinutes(1);
    public static readonly IAbonentsApiClientFactory Instance = new AbonentsApiClientFactory();
}
