/*
 * V1 order read model holding the payer, partner, creation date, current and saved tariffs, and
 * the discounts split into applied and not applied ones.
 */
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.Orders;

public class Order
{
    public Guid OrderId { get; set; }
    public Guid PayerId { get; set; }
    public Partner Partner { get; set; }
    public DateTime CreateDate { get; set; }

    public OrderTariff[] Tariffs { get; set; }

    public SavedOrderTariff[] SavedTariffs { get; set; }

    public AppliedDiscount[] AppliedDiscounts { get; set; }
    public NotAppliedDiscount[] NotAppliedDiscounts { get; set; }
}
