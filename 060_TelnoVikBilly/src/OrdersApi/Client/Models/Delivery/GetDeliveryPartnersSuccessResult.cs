namespace TelnoVik.Billy.OrdersApi.Client.Models.Delivery
{
    /// <summary>
    /// То, что отдаст контроллер FindAvailablePoints если поиск availableDeliveryPoints будет успешным
    /// </summary>
    public class GetDeliveryPartnersSuccessResult
    {
        /// <summary>
        /// Both members are required, so a success response without either one can't be built
        /// through an initializer.
        /// </summary>
        public required AvailablePartnerResultDto Partners { get; set; }

        public required SaleTypeResult SaleType { get; set; }
    }
}
