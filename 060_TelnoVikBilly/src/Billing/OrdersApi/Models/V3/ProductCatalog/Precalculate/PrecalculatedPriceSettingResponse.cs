/*
 * One price setting of a tariff, with its type, selected and available values, an optional value
 * range and count bounds.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog.Precalculate;

[Serializable]
public class PrecalculatedPriceSettingResponse
{
    public required string Type { get; set; }
    public required string[] SelectedValues { get; set; }
    public required string[] AvailableValues { get; set; }
    public CustomizationRange? AvailableValuesRange { get; set; }
    public required Bound Bounds { get; set; }
}
