/*
 * Supplies provisioning API clients through the single static Instance, because the constructor is
 * private. Clients use a JSON body serializer and are discovered under ServiceName.
 */
using System;
using JetBrains.Annotations;
using Vostok.Logging.Abstractions;
using Vostok.Tracing.Abstractions;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Client;

public class BillingProvisioningApiClientFactory : ApiClientFactoryBase<IBillingProvisioningApiClient>, IBillingProvisioningApiClientFactory
{
    public static readonly IBillingProvisioningApiClientFactory Instance = new BillingProvisioningApiClientFactory(new JsonBodySerializer());

    private BillingProvisioningApiClientFactory(ISerializer serializer)
        : base(serializer, (f, s) => new BillingProvisioningApiClient(f, s))
    {
    }

    protected override string ServiceName => "Billy.Billing.ProvisioningApi";

    /// <summary>
    /// Both obsolete methods forward to the base-class creators; the external variant moves baseUrl
    /// from the first argument to the last one for CreateWithUrl.
    /// </summary>
    [Obsolete("Используй метод CreateInternal.")]
    public IBillingProvisioningApiClient CreateInternalClient(Guid authToken, ILog log = null) => CreateInternal(authToken, log);

    [Obsolete("Используй метод CreateWithUrl.")]
    public IBillingProvisioningApiClient CreateExternalClient(string baseUrl, Guid authToken, ILog log = null) => CreateWithUrl(authToken, log, baseUrl);

    /// <summary>
    /// A null base URL makes CreateWithUrl called without an explicit URL use discovery.
    /// </summary>
    protected override string? GetBaseUrl()
        => null;
}
