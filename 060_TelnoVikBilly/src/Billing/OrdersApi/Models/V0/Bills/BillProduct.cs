/*
 * Names a product on a bill; Create builds one with only its ProductId set.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    public class BillProduct
    {
        public string ProductId { get; set; }
        public static BillProduct Create(string productId)
        {
            return new BillProduct
            {
                ProductId = productId
            };
        }
    }
}
