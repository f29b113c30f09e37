/*
 * Tariff within a bill position with quantity, optional custom price, settings, nested modifiers
 * of the same shape and a positional discount.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    public class TariffForm
    {
        [Required(AllowEmptyStrings = false)]
        public string TariffId { get; set; }

        /// <summary>
        /// Quantity must lie between 1 and 9999 and appear in the JSON, so a missing value fails
        /// deserialization instead of becoming 0.
        /// </summary>
        [Required]
        [JsonRequired]
        [Range(1, 9999)]
        public int Quantity { get; set; }

        [Range(0, double.MaxValue)]
        public decimal? CustomPrice { get; set; }

        public Setting[] Settings { get; set; }

        public TariffForm[] Modifiers { get; set; }

        public PositionalDiscount Discount { get; set; }
    }
}
