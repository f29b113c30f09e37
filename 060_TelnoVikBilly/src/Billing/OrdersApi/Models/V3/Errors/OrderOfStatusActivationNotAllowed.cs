/*
 * Bad request error that refuses activation because of the order's status. It carries the
 * OrderStatus along with the message, and Type ends in "BadRequest:OrdersApiBaseError".
 */
using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

public class OrderOfStatusActivationNotAllowed : BadRequest
{
    public override string Type { get; protected init; } = "OrderOfStatusActivationNotAllowed:BadRequest:OrdersApiBaseError";

    public OrderOfStatusActivationNotAllowed(string message, OrderStatus status)
        : base(message)
    {
        Status = status;
    }

    public OrderStatus Status { get; init; }
}
