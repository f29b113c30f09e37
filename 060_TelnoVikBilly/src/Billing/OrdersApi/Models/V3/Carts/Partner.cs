/*
 * Partner identified only by a code, which every initializer must set.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts;

public class Partner
{
    public required string Code { get; init; }
}
