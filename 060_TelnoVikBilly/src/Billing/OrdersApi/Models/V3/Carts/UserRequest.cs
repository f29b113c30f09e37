/*
 * User reference used when creating a cart. UserId may be null.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts
{
    public class UserRequest
    {
        public Guid? UserId { get; init; }
    }
}
