/*
 * Builds API clients of type TClient. A derived class supplies the service name and base URL, and
 * Create wraps them with the auth token and client version into a NetworkCommandFactory, which the
 * injected delegate receives together with the serializer. A usable base URL gives a direct
 * connection; otherwise the client is addressed by service name in the default cluster zone. The
 * file also reads the current user from the flowing context.
 */
using System;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using Vostok.ClusterClient.Core;
using Vostok.ClusterClient.Core.Model;
using Vostok.ClusterClient.Core.Transforms;
using Vostok.Context;
using Vostok.Logging.Abstractions;
using Vostok.Logging.Tracing;
using Request = Vostok.ClusterClient.Core.Model.Request;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation;

public abstract class ApiClientFactoryBase<TClient> : IApiClientFactory<TClient>
{
    /// <summary>
    /// GetType() returns the derived type, so ClientVersion is the version of the assembly that
    /// defines the concrete factory, or null when it has none; only the delegate is checked for
    /// null.
    /// </summary>
    protected ApiClientFactoryBase(ISerializer serializer, Func<NetworkCommandFactory, ISerializer, TClient> factory)
    {
        this.Serializer = serializer;
        this.ClientVersion = GetType().Assembly.GetName().Version?.ToString();
        this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
    }
    protected abstract string ServiceName { get; }
    protected readonly string ClientVersion;
    protected readonly ISerializer Serializer;
    private readonly Func<NetworkCommandFactory, ISerializer, TClient> factory;

    public TClient Create(Guid authToken, ILog log = null)
    {
        var baseUrl = GetBaseUrl();
        if (!string.IsNullOrEmpty(baseUrl))
        {
            if (baseUrl.Contains("localhost") || baseUrl.Contains("hostname"))
            {
                baseUrl = null;
            }
        }
        return Create(baseUrl, authToken, log);
    }

    protected abstract string GetBaseUrl();

    protected TClient Create(string baseUrl, Guid authToken, ILog log)
    {
        return factory(CreateNetworkCommandFactory(baseUrl, authToken, log), Serializer);
    }

    /// <summary>
    /// A null or empty URL takes the second branch, which reads ServiceName and the default
    /// ClusterConfig zone; each call builds a new command factory.
    /// </summary>
    protected NetworkCommandFactory CreateNetworkCommandFactory(string baseUrl, Guid authToken, ILog log)
    {
        if (!string.IsNullOrEmpty(baseUrl))
        {
            return new NetworkCommandFactory(baseUrl, authToken, ClientVersion, log);
        }
        return new NetworkCommandFactory(ServiceName,
            Vostok.ClusterConfig.Client.ClusterConfigClient.Default.Zone,
            authToken,
            ClientVersion,
            log);
    }
}

internal class UserInfoProvider : IUserInfoProvider
{
    public string Get()
    {
        const string authorizedUserKey = "userCallContextData";
        // Splits the context value on semicolons, keeping empty parts, and returns the first part:
        // abc;def gives abc, and a missing value gives an empty string.
        var strings = FlowingContext.Properties.Get<string>(authorizedUserKey)?.Split(new[] {";"}, StringSplitOptions.None) ?? new[] {string.Empty};
        return strings[0];
    }
}
