/*
 * Carries one business-rule failure as a readable description paired with its error code.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.Common
{
    public class BusinessError
    {
        public string Description { get; set; }
        public BusinessErrorCode ErrorCode { get; set; }
    }
}
