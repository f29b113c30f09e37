/*
 * Builds abonents API clients through one shared factory instance. The base factory gets a JSON
 * serializer and a lambda that constructs the client with a three-minute timeout, and the two
 * public methods differ only in the base URL they pass.
 */
#nullable enable

using System;
using System.Linq;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;
using Vostok.ClusterConfig.Client;
using Vostok.ClusterConfig.Client.Abstractions;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Billy.Abonents.AbonentsApiV2.Client;

public class AbonentsApiClientFactory : ApiClientFactoryBase<IAbonentsApiClient>, IAbonentsApiClientFactory
{
    public static readonly IAbonentsApiClientFactory Instance = new AbonentsApiClientFactory();

    /// <summary>
    /// Static initializers run in text order, so requestTimeout is assigned after Instance is
    /// built; the lambda reads it only when invoked, not here.
    /// </summary>
    private AbonentsApiClientFactory() : base(new JsonBodySerializer(),
        (commandFactory, serializer) => new AbonentsApiClient(commandFactory, serializer, requestTimeout))
    {
    }

    private static readonly TimeSpan requestTimeout = TimeSpan.FromMinutes(3);

    public IAbonentsApiClient CreateInternalClient(Guid authToken, ILog? log = null) => Create(null, authToken, log);
    public IAbonentsApiClient CreateExternalClient(string baseUrl, Guid authToken, ILog? log = null) => Create(baseUrl, authToken, log);


    protected override string ServiceName => "Billy.Abonents.AbonentsApiV2";

    protected override string? GetBaseUrl()
    {
        var abonentsApiUrl = ClusterConfigClient.Default.Get(new ClusterConfigPath("topology/abonents.api"));
        // Takes the value of the single child under the topology node; a missing node or no
        // children gives null, and more than one child makes SingleOrDefault throw.
        return abonentsApiUrl?.Children.SingleOrDefault()?.Value;
    }
}
