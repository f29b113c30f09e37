/*
 * Bad request error that refuses activation because of the order's type. It carries the OrderType
 * along with the message, and Type ends in "BadRequest:OrdersApiBaseError".
 */
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

public class OrderOfTypeActivationNotAllowed : BadRequest
{
    public override string Type { get; protected init; } = "OrderOfTypeActivationNotAllowed:BadRequest:OrdersApiBaseError";

    public OrderOfTypeActivationNotAllowed(string message, OrderType orderType)
        : base(message)
    {
        OrderType = orderType;
    }

    public OrderType OrderType { get; init; }
}
