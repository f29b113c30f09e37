/*
 * Request to create a cart. The abonent must be set, while the partner and the user are optional.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Carts
{
    public class CartCreateRequest
    {
        public required AbonentRequest Abonent { get; init; }
        public Partner Partner { get; init; }
        public UserRequest User { get; init; }
    }
}
