/*
 * Not-found error for a missing vendor. Type holds "VendorNotFound:NotFound:OrdersApiBaseError".
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

public class VendorNotFound : NotFound
{
    public override string Type { get; protected init; } = "VendorNotFound:NotFound:OrdersApiBaseError";

    public VendorNotFound(string message) : base(message)
    {
    }
}
