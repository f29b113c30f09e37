/*
 * Cart discount models. CartDiscount holds the fields they share. CartAppliedDiscount adds
 * per-position results, each with an optional unit, value and amount. CartBlockedDiscount adds the
 * positions it concerns and the ids listed in BlockedBy.
 */
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts;

public class CartDiscount
{
    public Guid Id { get; init; }
    public string Key { get; init; }
    public string Title { get; init; }
    public DiscountType Type { get; init; }
    public DiscountApplyMethod ApplyMethod { get; init; }
    public string[] ProductIds { get; init; }
    public DiscountUnitType? UnitType { get; init; }
    public decimal? Value { get; init; }
}

public class CartAppliedDiscount : CartDiscount
{
    public AppliedToOrderPackageDiscount[] Positions { get; init; }
}

/// <summary>
/// Has the same name as the V1 type, but this one is init-only and uses DiscountUnitType.
/// </summary>
public class AppliedToOrderPackageDiscount
{
    public Guid OrderPackageId { get; init; }
    public DiscountUnitType? UnitType { get; init; }
    public decimal? Value { get; init; }
    public decimal? Amount { get; init; }
}

public class CartBlockedDiscount : CartDiscount
{
    public Guid[] Positions { get; init; }
    public Guid[] BlockedBy { get; init; }
}
