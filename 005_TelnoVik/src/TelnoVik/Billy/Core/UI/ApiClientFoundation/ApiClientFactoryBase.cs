/*
 * Base for API client factories. It turns an auth token, a log and either a base URL or a service
 * zone into a NetworkCommandFactory, then passes that with the serializer to the client
 * constructor the derived class supplies. Derived classes give ServiceName for discovery and
 * GetBaseUrl for a fixed address, and creation chooses a direct URL or discovery from these.
 */
using System;
using Vostok.ClusterConfig.Client;
using Vostok.Logging.Abstractions;
using Vostok.Tracing.Abstractions;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation;

public abstract class ApiClientFactoryBase<TClient> : IApiClientFactory<TClient>
{
    protected readonly string ClientVersion;

    protected ApiClientFactoryBase(ISerializer serializer, Func<NetworkCommandFactory, ISerializer, TClient> factory)
    {
        Serializer = serializer;
        // The version comes from the assembly of the concrete factory type, not from this base
        // class, and is null when that assembly has no version.
        ClientVersion = GetType().Assembly.GetName().Version?.ToString();
        this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
    }

    [Obsolete("Используй методы CreateWithUrl или CreateInternal, они такие же по технике, но с понятным названием.")]
    public TClient Create(Guid authToken, ILog log = null)
    {
        var apiBaseUrl = GetBaseUrl();
        // A null or empty URL, or one that contains "localhost" or "hostname", is treated as unset
        // and routed to discovery.
        if (string.IsNullOrEmpty(apiBaseUrl) || apiBaseUrl.Contains("localhost") || apiBaseUrl.Contains("hostname"))
            return factory(this.CreateNetworkCommandFactoryInternal(authToken, log), Serializer);
        return factory(this.CreateNetworkCommandFactoryWithUrl(apiBaseUrl, authToken, log), Serializer);
    }

    public TClient CreateWithUrl(Guid authToken, ILog log = null, string baseUrl = null)
    {
		// An explicit baseUrl takes precedence over GetBaseUrl, but the same localhost and
		// hostname check still applies, so passing a localhost address still yields a
		// discovery-based client.
		var apiBaseUrl = baseUrl ?? GetBaseUrl();
        if (string.IsNullOrEmpty(apiBaseUrl) || apiBaseUrl.Contains("localhost") || apiBaseUrl.Contains("hostname"))
            return factory(this.CreateNetworkCommandFactoryInternal(authToken, log), Serializer);
        return factory(this.CreateNetworkCommandFactoryWithUrl(apiBaseUrl, authToken, log), Serializer);
    }

    /// <summary>
    /// zone overrides the cluster zone; when zone is null, GetServiceZone decides.
    /// </summary>
    public TClient CreateInternal(Guid authToken, ILog log = null, string zone = null) 
        => factory(this.CreateNetworkCommandFactoryInternal(authToken, log, zone), Serializer);

    /// <summary>
    /// For the factories of 011, 040 and 060: a null or empty baseUrl means discovery.
    /// </summary>
    protected TClient Create(string? baseUrl, Guid authToken, ILog log)
        => string.IsNullOrEmpty(baseUrl)
               ? factory(CreateNetworkCommandFactoryInternal(authToken, log), Serializer)
               : factory(CreateNetworkCommandFactoryWithUrl(baseUrl, authToken, log), Serializer);

    protected NetworkCommandFactory CreateNetworkCommandFactoryWithUrl(string baseUrl, Guid authToken, ILog log) 
        => new NetworkCommandFactory(baseUrl, authToken, ClientVersion, log, false);

    protected NetworkCommandFactory CreateNetworkCommandFactoryInternal(Guid authToken, ILog log, string? zone = null) 
        => new NetworkCommandFactory(ServiceName, zone ?? GetServiceZone(), authToken, ClientVersion, log, false);

    protected abstract string ServiceName { get; }
    protected abstract string? GetBaseUrl();
    protected readonly ISerializer Serializer;
    private readonly Func<NetworkCommandFactory, ISerializer, TClient> factory;

    /// <summary>
    /// Maps the cluster zone "billing-default" to "default"; any other zone, including null, passes
    /// through unchanged.
    /// </summary>
    private string? GetServiceZone()
    {
        var zone = ClusterConfigClient.Default.Zone;
        return zone == "billing-default" ? "default" : zone;
    }
}
