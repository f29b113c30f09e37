/*
 * Refers to an abonent by identifier in discount requests; AbonentId must appear in the JSON.
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Discounts
{
    public class Abonent
    {
        [Required]
        [JsonRequired]
        public Guid AbonentId { get; set; }
    }
}
