/*
 * Carries the cart id back to the caller of cart creation.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts
{
    public class CartCreateResponse
    {
        public Guid CartId { get; init; }
    }
}
