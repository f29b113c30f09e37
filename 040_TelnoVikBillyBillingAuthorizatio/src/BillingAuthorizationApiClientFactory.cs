/*
 * Builds IBillingAuthorizationApiClient instances on top of ApiClientFactoryBase, which receives
 * the serializer and a delegate that turns a network command factory and a serializer into a
 * BillingAuthorizationApiClient. Internal clients pass a null base URL to the base Create method
 * and external ones an explicit URL, while GetBaseUrl and ServiceName are overrides supplied to
 * the base class.
 */
using System;
using System.Linq;

using JetBrains.Annotations;

using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

using Vostok.ClusterConfig.Client;

namespace TelnoVik.Billy.Billing.AuthorizationApi.Client;

/// <summary>
/// A singleton shared through Instance. The constructor is private, so all clients use the
/// JSON body serializer (JsonBodySerializer).
/// </summary>
[PublicAPI]
public class BillingAuthorizationApiClientFactory : ApiClientFactoryBase<IBillingAuthorizationApiClient>, IBillingAuthorizationApiClientFactory
{
    public static readonly IBillingAuthorizationApiClientFactory Instance
        = new BillingAuthorizationApiClientFactory(new JsonBodySerializer());

    private BillingAuthorizationApiClientFactory(ISerializer serializer)
        : base(serializer,
               (f, s) => new BillingAuthorizationApiClient(f, s))
    {
    }

    public IBillingAuthorizationApiClient CreateInternalClient(Guid authToken, Vostok.Logging.Abstractions.ILog? log = null)
        => Create(null, authToken, log);

    public IBillingAuthorizationApiClient CreateExternalClient(string baseUrl, Guid authToken, Vostok.Logging.Abstractions.ILog? log = null)
        => Create(baseUrl, authToken, log);

    /// <summary>
    /// Reads the topology/billy.api node and takes the value of its only child. A missing node or
    /// one with no children gives null, and SingleOrDefault throws InvalidOperationException when
    /// there is more than one child.
    /// </summary>
    protected override string? GetBaseUrl() => ClusterConfigClient.Default.Get("topology/billy.api")?.Children.SingleOrDefault()?.Value;

    protected override string? ServiceName => "Billy.Billing.AuthorizationApi";
}
