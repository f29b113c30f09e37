/*
 * Builds BillingCodeActivationApiClient instances through the shared factory base, either directly
 * or through the static Instance, which uses a JSON body serializer.
 */
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Client;

public class BillingCodeActivationApiClientFactory
    : ApiClientFactoryBase<IBillingCodeActivationApiClient>, IBillingCodeActivationApiClientFactory
{
    public BillingCodeActivationApiClientFactory(ISerializer serializer)
    : base(serializer, (networkCommandFactory, s) => new BillingCodeActivationApiClient(networkCommandFactory, s))
    {
    }

    protected override string ServiceName => "Billy.Billing.BillingApi";

    public static readonly IBillingCodeActivationApiClientFactory Instance = new BillingCodeActivationApiClientFactory(new JsonBodySerializer());

    /// <summary>
    /// With no base URL here, base-class creation without an explicit URL falls back to service
    /// discovery by ServiceName.
    /// </summary>
    protected override string? GetBaseUrl() => null;
}
