/*
 * A typed setting with its values; the type must be non-empty and the values array must be
 * present, though the array may be empty.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    public class Setting
    {
        [Required(AllowEmptyStrings = false)]
        public string Type { get; set; }

        [Required]
        public string[] Values { get; set; }
    }
}
