/*
 * One discount applied to a price, with its type, title and amount, all required.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Calculation
{
    public class ApiAppliedDiscountModel
    {
        [Required] 
        public string Type { get; set; }

        [Required] 
        public string Title { get; set; }

        [Required]
        [JsonRequired]
        public decimal Amount { get; set; }
    }
}
