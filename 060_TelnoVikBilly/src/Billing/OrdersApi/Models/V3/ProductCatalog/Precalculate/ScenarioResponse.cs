/*
 * Scenario echoed in a precalculated position, with an optional order package id.
 */
using System;

using TelnoVik.Billy.Billing.OrdersApi.Models.V3.Orders;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

[Serializable]
public class ScenarioResponse
{
    public required ScenarioType ScenarioType { get; set; }

    public Guid? OrderPackageId { get; set; }
}
