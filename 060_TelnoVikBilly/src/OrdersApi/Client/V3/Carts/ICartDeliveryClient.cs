namespace TelnoVik.Billy.OrdersApi.Client.V3.Carts;

/// <summary>
/// Cart delivery; CartDeliveryClient has no calls yet.
/// </summary>
public interface ICartDeliveryClient
{
}
