/*
 * Order state extended with the full order snapshot it refers to.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

[Serializable]
public class OrderStateFullModel : OrderStateModel
{
    public OrderModel OrderModel { get; init; } = null!;
}
