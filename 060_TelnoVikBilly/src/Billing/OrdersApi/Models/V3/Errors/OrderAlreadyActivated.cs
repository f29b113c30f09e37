/*
 * Conflict error for an order that has already been activated. Type holds
 * "OrderAlreadyActivated:Conflict:OrdersApiBaseError".
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

public class OrderAlreadyActivated : Conflict
{
    public override string Type { get; protected init; } = "OrderAlreadyActivated:Conflict:OrdersApiBaseError";

    public OrderAlreadyActivated(string message) : base(message)
    {
    }
}
