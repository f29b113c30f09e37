/*
 * Pairs a tariff identifier with its RecipientRequired setting.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.DeliverySettings
{
    public class DeliverySetting
    {
        public string TariffId { get; set; }
        public RecipientRequired RecipientRequired { get; set; }
    }
}
