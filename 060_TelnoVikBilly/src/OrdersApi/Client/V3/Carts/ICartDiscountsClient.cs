namespace TelnoVik.Billy.OrdersApi.Client.V3.Carts;

/// <summary>
/// Cart discounts; CartDiscountsClient has no calls yet.
/// </summary>
public interface ICartDiscountsClient
{
}
