namespace TelnoVik.Billy.OrdersApi.Client.Models.Delivery
{
    /// <summary>
    /// Partners listed separately because they are not accredited. They are only offered for
    /// receiving a token.
    /// </summary>
    public class AvailableNonAccreditedPartnersForTokenReceivingListDto
    {
        /// <summary>
        /// Null and empty both mean there are no pickup partners of this kind.
        /// </summary>
        public AvailablePartnerDto<AvailableExWorksSalePointDto>[]? ExWorksPartners { get; set; }
        
        // Партнер проезжает по адресу (офис или на выбор)
        public AvailablePartnerDto<AvailableCourierSalePointDto>[]? CourierPartners { get; set; }
    }
}
