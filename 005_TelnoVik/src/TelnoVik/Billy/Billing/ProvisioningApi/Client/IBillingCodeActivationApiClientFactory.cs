/*
 * Names the generic client factory for billing-code activation clients, adding no members.
 */
using TelnoVik.Billy.Core.UI.ApiClientFoundation;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Client
{
    public interface IBillingCodeActivationApiClientFactory : IApiClientFactory<IBillingCodeActivationApiClient>
    {
    }
}
