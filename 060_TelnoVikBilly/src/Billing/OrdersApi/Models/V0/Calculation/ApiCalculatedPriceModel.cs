/*
 * Calculated price of a tariff: the final cost, the initial cost, and the list of applied
 * discounts.
 */
using Newtonsoft.Json;
using TelnoVik.Billy.Billing.OrdersApi.Models.V0;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Calculation
{
    public class ApiCalculatedPriceModel
    {
        [Required]
        [JsonRequired]
        public decimal Cost { get; set; }

        [Required] 
        public ApiInitialCostModel InitialCost { get; set; }

        [Required] 
        public ApiAppliedDiscountModel[] Discounts { get; set; } 
    }
}
