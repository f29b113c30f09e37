/*
 * One precalculated position, echoing the scenario and product alongside the computed tariff.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

[Serializable]
public class PrecalculatedPositionResponse
{
    public required ScenarioResponse Scenario { get; set; }
    public required string ProductId { get; set; }
    public required PrecalculatedTariffResponse Tariff { get; set; }
}
