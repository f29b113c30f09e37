/*
 * Calculated tariff with a quantity, its own price and nested modifier tariffs of the same shape,
 * so each level carries a separate price.
 */
using TelnoVik.Billy.Billing.OrdersApi.Models.V0;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Calculation
{
    public class ApiCalculatedTariffModel
    {
        [Required(AllowEmptyStrings = false)]
        public string TariffId { get; set; }

        [Required]
        [JsonRequired]
        [Range(1, 500)]
        public int Quantity { get; set; }

        public ApiCalculatedTariffModel[] Modifiers { get; set; }

        [Required] 
        public ApiCalculatedPriceModel Price { get; set; }
    }
}
