/*
 * Identifies a price zone by a FiasId Guid that must appear in the JSON.
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills;

public class PriceZone
{
    [Required]
    [JsonRequired]
    public Guid FiasId { get; set; }
}
