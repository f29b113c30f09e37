/*
 * Abonent reference used by cart requests. AbonentId may be null.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts;

public class AbonentRequest
{
    public Guid? AbonentId { get; set; }
}
