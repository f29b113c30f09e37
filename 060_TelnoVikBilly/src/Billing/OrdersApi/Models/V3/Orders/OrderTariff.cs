/*
 * Active tariff line that adds its discounts, price, optional package state, optional begin and
 * end dates, and the package it changed to the shared fields.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

[Serializable]
public class OrderTariff : OrderTariffBase
{
    public OrderTariffDiscount[] Discounts { get; init; }
    /// <summary>
    /// Declared non-nullable but holds null until a value is initialized.
    /// </summary>
    public TariffPriceModel Price { get; init; } = null!;
    public PackageState? State { get; init; }
    public DateTimeOffset? BeginDate { get; init; }
    public DateTimeOffset? EndDate { get; init; }
    public Guid? ChangedOrderPackageId { get; init; }
}
