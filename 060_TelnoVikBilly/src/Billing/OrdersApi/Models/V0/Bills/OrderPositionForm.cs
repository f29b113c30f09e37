/*
 * One order position: product, tariff, a required sale scenario string, and optional recipient,
 * order package, delivery settings, vendor and price zone.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    [CustomSchemaId("v0.OrderPositionForm")]
    public class OrderPositionForm
    {
        [Required(AllowEmptyStrings = false)]
        public string ProductId { get; set; }

        [Required]
        public OrderTariffForm Tariff { get; set; }
        public AbonentForm Recipient { get; set; }
        public Guid? OrderPackageId { get; set; }

        /// <summary>
        /// OrderType here is free text checked only for being non-empty, unlike the enum-typed
        /// OrderType of calculated positions.
        /// </summary>
        [Required(AllowEmptyStrings = false, ErrorMessage = "Сценарий продажи должен быть указан")]
        public string OrderType { get; set; }
        public DeliverySettings DeliverySettings { get; set; }
        public Guid? VendorId { get; set; }

        public PriceZone PriceZone { get; set; }
    }
}
