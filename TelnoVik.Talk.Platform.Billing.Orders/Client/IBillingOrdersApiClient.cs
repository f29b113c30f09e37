// Own assembly TelnoVik.Talk.Platform.Billing.Orders, which the first commit does not hold; written from its caller (part 054).
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills;

namespace TelnoVik.Talk.Platform.Billing.Orders.Client;

public interface IBillingOrdersApiClient
{
    Task<Bill> GetBillById(Guid? billId);
}
