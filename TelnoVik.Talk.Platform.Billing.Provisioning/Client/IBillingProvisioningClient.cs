// Own assembly TelnoVik.Talk.Platform.Billing.Provisioning, which the first commit does not hold; written from its caller (part 054).
using TelnoVik.Billy.Billing.ProvisioningApi.Models;

namespace TelnoVik.Talk.Platform.Billing.Provisioning.Client;

public interface IBillingProvisioningClient
{
    Task<GoodApiDto> GetGood(Guid goodId);
}
