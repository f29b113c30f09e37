/*
 * Tariff in a discount position with quantity, nested modifiers and its applicable promotions;
 * quantity must appear in the JSON but has no range check here.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Discounts
{
    public class TariffForm
    {
        [Required]
        public string TariffId { get; set; }

        [Required]
        [JsonRequired]
        public int Quantity { get; set; }
        public TariffForm[] Modifiers { get; set; }
        public ApplicableDiscount ApplicableDiscounts { get; set; }
    }
}
