/*
 * One page of an order feed: state items, whether more exist, and the timestamp to continue from.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

[Serializable]
public class OrderFeedResponse
{
    public bool HasMore { get; init; }
    public long NextTimestamp { get; init; }
    public OrderStateModel[] Items { get; init; }
}
