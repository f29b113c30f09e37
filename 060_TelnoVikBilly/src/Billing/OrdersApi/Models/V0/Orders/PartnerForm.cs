/*
 * Identifies a partner by a required non-empty code, rejected with a custom message when it is
 * missing.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Orders
{
    public class PartnerForm
    {
        [Required(AllowEmptyStrings = false, ErrorMessage = "Должен быть указан код СЦ")]
        public string Code { get; set; }
    }
}
