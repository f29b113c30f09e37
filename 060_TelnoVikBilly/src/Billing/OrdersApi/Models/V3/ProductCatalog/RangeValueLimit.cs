/*
 * One end of a range: the limit as a string and whether that limit is included.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.ProductCatalog;

[Serializable]
public class RangeValueLimit
{
    public required string Limit { get; set; }
    public required bool IncludeLimit { get; set; }
}
