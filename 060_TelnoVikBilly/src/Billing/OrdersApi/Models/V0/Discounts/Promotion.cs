/*
 * A promotion identified by a code, with a title.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Discounts
{
    public class Promotion
    {
        public string Code { get; set; }
        public string Title { get; set; }
    }
}
