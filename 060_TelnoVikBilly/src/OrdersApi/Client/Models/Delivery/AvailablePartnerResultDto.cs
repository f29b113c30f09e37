/*
 * Wrapper whose required Partners must be set in its object initializer.
 */
namespace TelnoVik.Billy.OrdersApi.Client.Models.Delivery
{
    public class AvailablePartnerResultDto
    {
        public required AvailablePartnerListDto Partners { get; set; }
    }
}
