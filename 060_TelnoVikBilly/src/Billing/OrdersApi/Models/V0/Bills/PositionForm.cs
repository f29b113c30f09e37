/*
 * Bill position with a required product, tariff and sale scenario, and optional recipient, order
 * package and delivery settings. It mirrors OrderPositionForm but uses TariffForm, which adds
 * quantity and discount, and it has no vendor or price zone of its own.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    public class PositionForm
    {
        [Required(AllowEmptyStrings = false)]
        public string ProductId { get; set; }

        [Required]
        public TariffForm Tariff { get; set; }
        public AbonentForm Recipient { get; set; }
        public Guid? OrderPackageId { get; set; }

        [Required(AllowEmptyStrings = false, ErrorMessage = "сценарий продажи должен быть указан")]
        public string OrderType { get; set; }
        public DeliverySettings DeliverySettings { get; set; }
    }
}
