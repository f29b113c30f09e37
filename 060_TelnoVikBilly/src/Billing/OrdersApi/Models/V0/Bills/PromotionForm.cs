/*
 * Requests a promotion by a non-empty type string of at most 63 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    public class PromotionForm
    {
        [Required(AllowEmptyStrings = false)]
        [MaxLength(63)]
        public string Type { get; set; }
    }
}
