/*
 * Calculated position: product, optional package, a sale scenario as a Bills.OrderType enum value,
 * the calculated tariff with prices, and optional recipient and delivery settings taken from the
 * Discounts models.
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Calculation
{
    public class ApiCalculatedPositionModel
    {
        [Required] 
        public string ProductId { get; set; }

        public Guid? OrderPackageId { get; set; }

        /// <summary>
        /// EnumDataType rejects numbers that match no defined OrderType member, which plain enum
        /// deserialization would accept.
        /// </summary>
        [Required]
        [JsonRequired]
        [EnumDataType(typeof(Bills.OrderType), ErrorMessage = "Значение вне диапазона доступных значений")]
        public Bills.OrderType OrderType { get; set; }
        
        [Required] 
        public ApiCalculatedTariffModel Tariff { get; set; }
        public Discounts.Abonent Recipient { get; set; }
        public Discounts.DeliverySettings DeliverySettings { get; set; }
    }
}
