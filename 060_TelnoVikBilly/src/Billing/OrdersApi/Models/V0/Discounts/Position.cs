/*
 * Position sent for discount calculation: product, optional tariff and recipient, an enum sale
 * scenario, and an optional package and delivery settings. Unlike bill positions, the tariff is
 * not required, and OrderType must be a defined enum member.
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Discounts
{
    public class Position
    {
        [Required]
        public string ProductId { get; set; }
        public TariffForm Tariff { get; set; }
        public Abonent Recipient { get; set; }

        [Required]
        [JsonRequired]
        [EnumDataType(typeof(OrderType), ErrorMessage = "Значение вне диапазона доступных значений")]
        public OrderType OrderType { get; set; }

        public Guid? OrderPackageId { get; set; }
        public DeliverySettings DeliverySettings { get; set; }
    }
}
