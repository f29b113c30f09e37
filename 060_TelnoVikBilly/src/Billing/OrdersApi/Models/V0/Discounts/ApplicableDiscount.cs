/*
 * Groups the promotions attached to a tariff in discount requests.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Discounts
{
    public class ApplicableDiscount
    {
        public Promotion[] Promotions { get; set; }
    }
}
