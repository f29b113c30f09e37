/*
 * Serializable snapshot of an order: its identity, number, type, status, linked bill ids, optional
 * client id, creation time, and both active and saved tariff lines.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

[Serializable]
public class OrderModel
{
    public Guid Id { get; init; }
    /// <summary>
    /// Declared non-nullable but holds null until a value is initialized.
    /// </summary>
    public string Number { get; init; } = null!;
    public OrderType Type { get; init; }
    public OrderStatus Status { get; init; }
    public Guid[] BillIds { get; init; }
    public Guid? ClientPublicId { get; init; }
    public DateTimeOffset CreateDate { get; init; }
    public OrderTariff[] Tariffs { get; init; }
    public OrderSavedTariff[] SavedTariffs { get; init; }
}
