/*
 * Not-found error for a missing order. Type holds "OrderNotFound:NotFound:OrdersApiBaseError".
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

public class OrderNotFound : NotFound
{
    public override string Type { get; protected init; } = "OrderNotFound:NotFound:OrdersApiBaseError";

    public OrderNotFound(string message) : base(message)
    {
    }
}
