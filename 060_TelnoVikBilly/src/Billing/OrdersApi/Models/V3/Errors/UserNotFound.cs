/*
 * Not-found error for a missing user. Type holds "UserNotFound:NotFound:OrdersApiBaseError".
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Errors;

public class UserNotFound : NotFound
{
    public override string Type { get; protected init; } = "UserNotFound:NotFound:OrdersApiBaseError";

    public UserNotFound(string message) : base(message)
    {
    }
}
