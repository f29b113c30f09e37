/*
 * Describes a discount that was not applied: the order packages and products it covers, the ids in
 * BlockedBy, and its type with an optional value and unit.
 */
using TelnoVik.Billy.Billing.OrdersApi.Models.V1.Discounts;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.Orders;

public class NotAppliedDiscount
{
    public Guid Id { get; set; }
    public string Key { get; set; }
    public string Title { get; set; }
    public Guid[] OrderPackageIds { get; set; }
    public Guid[] BlockedBy { get; set; }
    public string[] ProductIds { get; set; }
    public DiscountType Type { get; set; }
    public decimal? Value { get; set; }
    public UnitType? UnitType { get; set; }
}
