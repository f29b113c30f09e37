// Own assembly TelnoVik.Talk.Platform.Billing.Abonents, which the first commit does not hold; written from its callers (parts 012 and 054).
using TelnoVik.Talk.Platform.Billing.Abonents.Models;

namespace TelnoVik.Talk.Platform.Billing.Abonents.Client;

public interface IBillingAbonentsClient
{
    Task<Abonent> GetAbonentById(Guid abonentId);

    /// <summary>The abonent that owns the billing account, or null when billing knows none.</summary>
    Task<Guid?> GetAbonentId(Guid billingAccountId);
}
