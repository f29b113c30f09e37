/*
 * Conflict error for an order that has already been deactivated. Type holds
 * "OrderAlreadyDeactivated:Conflict:OrdersApiBaseError".
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

public class OrderAlreadyDeactivated : Conflict
{
    public override string Type { get; protected init; } = "OrderAlreadyDeactivated:Conflict:OrdersApiBaseError";

    public OrderAlreadyDeactivated(string message) : base(message)
    {
    }
}
