/*
 * Not-found error for a missing partner. Type holds "PartnerNotFound:NotFound:OrdersApiBaseError".
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

public class PartnerNotFound : NotFound
{
    public override string Type { get; protected init; } = "PartnerNotFound:NotFound:OrdersApiBaseError";

    public PartnerNotFound(string message) : base(message)
    {
    }
}
