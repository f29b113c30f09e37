// Own assembly TelnoVik.Talk.Billing.Payments, which the first commit does not hold; written from its caller (part 012).
namespace TelnoVik.Talk.Billing.Payments.Client;

public interface IBillingPaymentsClient
{
    /// <summary>Link to the billing page where the abonent manages recurrent payments; null when billing has none.</summary>
    Task<string> GetRecurrentPageLinkByAbonent(Guid abonentId);
}
