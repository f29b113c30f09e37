/*
 * Lists the order tariff identifiers to delete; the array must be present and hold at least one
 * entry.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    public class DeleteOrderTariffsForm
    {
        [Required]
        [MinLength(1)]
        public Guid[] OrderTariffIds { get; set; }
    }
}
