/*
 * Response models for discounts applied to an order. AppliedDiscount holds one discount's type,
 * optional value and unit, apply method and product ids, and lists its per-package results as
 * AppliedToOrderPackageDiscount. DiscountType, UnitType and DiscountMethod come from the V1
 * discounts namespace.
 */
using TelnoVik.Billy.Billing.OrdersApi.Models.V1.Discounts;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.Orders;

public class AppliedDiscount
{
    public Guid Id { get; set; }
    public string Key { get; set; }
    public string Title { get; set; }
    public DiscountType Type { get; set; }
    public decimal? Value { get; set; }
    public UnitType? UnitType { get; set; }
    public DiscountMethod ApplyMethod { get; set; }
    public string[] ProductIds { get; set; }
    public AppliedToOrderPackageDiscount[] OrderPackages { get; set; }
}

/// <summary>
/// There is one entry per order package. UnitType, Value and Amount are nullable, so any of them
/// may be missing.
/// </summary>
public class AppliedToOrderPackageDiscount
{
    public Guid OrderPackageId { get; set; }
    public UnitType? UnitType { get; set; }
    public decimal? Value { get; set; }
    public decimal? Amount { get; set; }
}
