/*
 * Initial cost amount with a FreePrice flag; both fields must appear in the JSON.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Calculation
{
    public class ApiInitialCostModel
    {
        [Required]
        [JsonRequired]
        public bool FreePrice { get; set; }

        [Required]
        [JsonRequired]
        public decimal Amount { get; set; }
    }
}
