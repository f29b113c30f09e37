/*
 * Delivery settings with the account identifier held as a string rather than a Guid.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Discounts
{
    public class DeliverySettings
    {
        public string AccountId { get; set; }
    }
}
