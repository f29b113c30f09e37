/*
 * A typed setting with its values; both must be non-null to pass validation.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Discounts
{
    public class Settings
    {
        [Required]
        public string Type { get; set; }

        [Required]
        public string[] Values { get; set; }
    }
}
