/*
 * A discount applied to a tariff line: identity, key, title, discount type, unit type and decimal
 * value.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

[Serializable]
public class OrderTariffDiscount
{
    public Guid Id { get; init; }
    public string Key { get; init; } = null!;
    public string Title { get; init; } = null!;
    public DiscountType Type { get; init; }
    public DiscountUnitType UnitType { get; init; }
    public decimal Value { get; init; }
}
