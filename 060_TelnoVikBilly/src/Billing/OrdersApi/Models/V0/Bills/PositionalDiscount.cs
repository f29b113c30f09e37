/*
 * Percent discount on a position, allowed from 0 up to 99.99999, so a full 100 percent discount is
 * rejected.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    public class PositionalDiscount
    {
        [Required]
        [JsonRequired]
        [Range(0, 99.99999)]
        public decimal Percent { get; set; }
    }
}
