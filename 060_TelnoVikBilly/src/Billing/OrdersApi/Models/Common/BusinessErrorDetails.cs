/*
 * Wraps an array of business errors so that several failures can be returned together in one
 * response.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.Common
{
    public class BusinessErrorDetails
    {
        public BusinessError[] Errors { get; set; }
    }
}
