/*
 * Delivery settings naming a target account; AccountId must appear in the JSON body.
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    public class DeliverySettings
    {
        [Required]
        [JsonRequired]
        public Guid AccountId { get; set; }
    }
}
