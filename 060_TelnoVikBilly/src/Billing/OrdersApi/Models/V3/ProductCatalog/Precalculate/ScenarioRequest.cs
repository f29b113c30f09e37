/*
 * Scenario of a precalculated position: a required scenario type and an optional order package id.
 */
using System;
using System.ComponentModel.DataAnnotations;

using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

[Serializable]
public class ScenarioRequest
{
    [Required]
    public required ScenarioType ScenarioType { get; set; }

    public Guid? OrderPackageId { get; set; }
}
