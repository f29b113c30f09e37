// Own assembly TelnoVik.Talk.Platform.Billing.Provisioning, which the first commit does not hold; written from its caller (part 054).
using TelnoVik.Billy.Billing.ProvisioningApi.Client;
using TelnoVik.Billy.Billing.ProvisioningApi.Models;
using TelnoVik.Talk.GarroRia.Configuration;
using Vostok.Logging.Abstractions;

namespace TelnoVik.Talk.Platform.Billing.Provisioning.Client;

/// <summary>
/// Wraps the provisioning API client in the program's own interface.
/// </summary>
public class BillingProvisioningClient : IBillingProvisioningClient
{
    private readonly IBillingProvisioningApiClient _provisioningApiClient;

    public BillingProvisioningClient(PortalServiceConfiguration portalServiceConfiguration, ILog log)
    {
        // PortalApiKey must be a Guid string. Otherwise new Guid throws here, when the singleton
        // is first resolved.
        _provisioningApiClient = BillingProvisioningApiClientFactory.Instance.CreateInternalClient(new Guid(portalServiceConfiguration.PortalApiKey), log);
    }

    public async Task<GoodApiDto> GetGood(Guid goodId)
    {
        // Returns the good's context from the provisioning API, taken from the result's
        // EnsuredValue.
        return (await _provisioningApiClient.GetGoodContextAsync(goodId)).EnsuredValue;
    }
}
