/*
 * Conflict error for an order that already exists. Type holds
 * "OrderAlreadyExist:Conflict:OrdersApiBaseError".
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

public class OrderAlreadyExist : Conflict
{
    public override string Type { get; protected init; } = "OrderAlreadyExist:Conflict:OrdersApiBaseError";

    public OrderAlreadyExist(string message) : base(message)
    {
    }
}
