/*
 * Groups available partners into ex-works and courier lists, plus a nested non-accredited set for
 * token receiving; any group may be null.
 */
namespace TelnoVik.Billy.OrdersApi.Client.Models.Delivery
{
    public class AvailablePartnerListDto
    {
        public AvailablePartnerDto<AvailableExWorksSalePointDto>[]? ExWorksPartners { get; set; }
        
        // Партнер проезжает по адресу (офис или на выбор)
        public AvailablePartnerDto<AvailableCourierSalePointDto>[]? CourierPartners { get; set; }
        
        public AvailableNonAccreditedPartnersForTokenReceivingListDto? NonAccreditedPartnersForTokenReceiving { get; set; }
    }
}
