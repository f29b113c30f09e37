/*
 * Precalculation options; AddAllAvailableModifiers is false unless it is set.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

[Serializable]
public class PrecalculateConfigRequest
{
    public bool AddAllAvailableModifiers { get; set; }
}
