/*
 * Base order state: the order identifier and a timestamp.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

[Serializable]
public class OrderStateModel
{
    public Guid Id { get; init; }
    public DateTimeOffset Timestamp { get; init; }
}
