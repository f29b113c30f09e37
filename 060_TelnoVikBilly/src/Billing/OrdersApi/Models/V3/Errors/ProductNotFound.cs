/*
 * Not-found error for a missing product. Type holds "ProductNotFound:NotFound:OrdersApiBaseError".
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

public class ProductNotFound : NotFound
{
    public override string Type { get; protected init; } = "ProductNotFound:NotFound:OrdersApiBaseError";

    public ProductNotFound(string message) : base(message)
    {
    }
}
