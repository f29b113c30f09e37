/*
 * Not-found error for a missing payer. Type holds "PayerNotFound:NotFound:OrdersApiBaseError".
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

public class PayerNotFound : NotFound
{
    public override string Type { get; protected init; } = "PayerNotFound:NotFound:OrdersApiBaseError";

    public PayerNotFound(string message) : base(message)
    {
    }
}
